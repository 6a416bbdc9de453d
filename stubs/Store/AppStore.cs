// Stand-in for the app store's in-app purchase service that Purchaser asks (a stand-in: no store is
// on this machine). No one pays here: every purchase is answered unpaid, unless a test's own call to
// PayNextPurchase has set that product's next purchase to pay. Only tests may call it.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Store
{
    public static class AppStore
    {
        static readonly HashSet<string> payNext = new HashSet<string>();
        static readonly List<Action> answers = new List<Action>();

        /// Asks the store to sell productId. answer(productId, paid) comes at the end of the frame, as a
        /// store answers later than it is asked; a report line says how it went.
        public static void Buy(string productId, Action<string, bool> answer)
        {
            bool paid = payNext.Remove(productId);
            if (answers.Count == 0)
                Engine.FrameEnded += Answer;
            answers.Add(() =>
            {
                Engine.Report("Store: " + productId + (paid ? " paid" : " not paid, purchase failed"));
                answer(productId, paid);
            });
        }

        /// Test-only (internal, visible to the tests alone): the next purchase of productId is paid.
        internal static void PayNextPurchase(string productId)
        {
            payNext.Add(productId);
        }

        static void Answer()
        {
            Engine.FrameEnded -= Answer;
            List<Action> now = new List<Action>(answers);
            answers.Clear();
            foreach (Action a in now)
                a();
        }
    }
}
