// Stand-in for the app store's billing: no store can be reached here, so every purchase answers unpaid.
// Paid may be set to true only by code among the tests.
using System;
using UnityEngine;

public static class Billing
{
    public static bool Paid;

    public static void Purchase(string productId, Action<bool> onResult)
    {
        Debug.Log("Billing: " + productId + (Paid ? " paid" : " not paid"));
        if (onResult != null) onResult(Paid);
    }
}
