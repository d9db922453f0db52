/*
 * Declares four states: open first, open, closed and presented.
 */
using UnityEngine;

public enum OpenStatus {
    OpenFirst,
    Open,
    Close,
    Presented
}
