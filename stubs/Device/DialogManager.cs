// Stand-in for the QUADETRA native dialog plug-in (DialogManager): a message dialog prints.
using System;
using UnityEngine;

namespace QUADETRA.QUADETRANative
{
    public class DialogManager : MonoBehaviour
    {
        public void Message(string title, string text, string button)
        {
            Console.WriteLine("[dialog] " + title + ": " + text + " [" + button + "]");
        }
    }
}
