/*
 * Carries the arguments of each transformation listener callback as event data. Every class keeps
 * its constructor arguments in private fields and exposes them read-only as P0, P1 and P2, in the
 * order they were passed. P0 is always the string that came first. Lists and the Throwable are
 * kept as the same references, not copied, so later changes to a list show through the property.
 */
using System;
using System.Collections.Generic;
using Xam.Plugin.SolroLin.LiTr.Analytics;

namespace Xam.Plugin.SolroLin.LiTr
{
    /// <summary>
    /// Event data that ITransformationListenerImplementor raises for each TransformationListener
    /// callback: the transformation id, and the per-track stats where Java passes them.
    /// </summary>
    public class CancelledEventArgs : EventArgs
    {
        private string p0;
        private IList<TrackTransformationInfo> p1;

        public CancelledEventArgs(string p0, IList<TrackTransformationInfo> p1)
        {
            this.p0 = p0;
            this.p1 = p1;
        }

        public string P0 => p0;

        public IList<TrackTransformationInfo> P1 => p1;
    }

    public class CompletedEventArgs : EventArgs
    {
        private string p0;
        private IList<TrackTransformationInfo> p1;

        public CompletedEventArgs(string p0, IList<TrackTransformationInfo> p1)
        {
            this.p0 = p0;
            this.p1 = p1;
        }

        public string P0 => p0;

        public IList<TrackTransformationInfo> P1 => p1;
    }

    public class ErrorEventArgs : EventArgs
    {
        private string p0;
        /// <summary>
        /// The Throwable stays a Java object here rather than being turned into a managed
        /// exception.
        /// </summary>
        private Java.Lang.Throwable p1;
        private IList<TrackTransformationInfo> p2;

        public ErrorEventArgs(string p0, Java.Lang.Throwable p1, IList<TrackTransformationInfo> p2)
        {
            this.p0 = p0;
            this.p1 = p1;
            this.p2 = p2;
        }

        public string P0 => p0;

        public Java.Lang.Throwable P1 => p1;

        public IList<TrackTransformationInfo> P2 => p2;
    }

    public class ProgressEventArgs : EventArgs
    {
        private string p0;
        /// <summary>
        /// Stored exactly as passed, with no range check or clamping, so handlers see the
        /// listener's own scale.
        /// </summary>
        private float p1;

        public ProgressEventArgs(string p0, float p1)
        {
            this.p0 = p0;
            this.p1 = p1;
        }

        public string P0 => p0;

        public float P1 => p1;
    }

    public class StartedEventArgs : EventArgs
    {
        private string p0;

        public StartedEventArgs(string p0)
        {
            this.p0 = p0;
        }

        public string P0 => p0;
    }
}
