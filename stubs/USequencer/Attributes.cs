// Stand-in for the third-party cutscene sequencer: the attributes that list an event in its editor.
using System;

namespace JaltaVan
{
    [AttributeUsage(AttributeTargets.Class)]
    public class USequencerEventAttribute : Attribute
    {
        public USequencerEventAttribute(string eventPath) { EventPath = eventPath; }

        public string EventPath { get; private set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class USequencerFriendlyNameAttribute : Attribute
    {
        public USequencerFriendlyNameAttribute(string friendlyName) { FriendlyName = friendlyName; }

        public string FriendlyName { get; private set; }
    }
}
