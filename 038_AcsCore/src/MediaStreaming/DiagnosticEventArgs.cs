/*
 * Carries one DiagnosticInfo snapshot to DiagnosticUpdate subscribers.
 */
using System;

namespace AcsCore.MediaStreaming
{
    public class DiagnosticEventArgs : EventArgs
    {
        public DiagnosticEventArgs(DiagnosticInfo information)
        {
            Information = information;
        }

        public DiagnosticInfo Information { get; }
    }
}
