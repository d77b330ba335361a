/*
 * Attaches one label string to a class; the activities service reads it to find or create the
 * activity record stored for that class.
 */
using System;

namespace QuaraNo.Cms.Activities
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class ActivityLabelAttribute : Attribute
    {
        public ActivityLabelAttribute() { }

        public ActivityLabelAttribute(string label)
        {
            Label = label;
        }

        public string Label { get; set; }
    }
}
