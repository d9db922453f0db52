/*
 * Holds compile-time string identifier constants, here a single event id.
 */
using UnityEngine;

public static class GPGSIds {
    public const string event_test = "YOUR_EVENT_ID";
}
