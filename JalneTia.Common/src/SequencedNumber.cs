/*
 * Pairs a formatted number with its numeric sequence; the versioned form adds a version for that
 * same number.
 */
using CommunityToolkit.Mvvm.Messaging;
using System;

namespace JalneTia
{
    public class SequencedNumber
    {
        public string Number { get; set; }
        public int Sequence { get; set; }
    }

    public class VersionedSequencedNumber
    {
        public string Number { get; set; }
        public int Sequence { get; set; }
        public int Version { get; set; }
    }
}
