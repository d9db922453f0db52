/*
 * Serializable map level entry: a count, a Token reward and an isGetted flag.
 */
using UnityEngine;

[System.Serializable]
public struct MapLevel
{
    public short count;
    public Token token;
    public bool isGetted;
}
