// Replacement for AdvancedInspector: editor metadata only; the attributes hold their values and do nothing else.
using System;

namespace AdvancedInspector
{
    public class AdvancedInspectorAttribute : Attribute
    {
    }

    public class InspectAttribute : Attribute
    {
    }

    public class DescriptorAttribute : Attribute
    {
        public string Name;
    }

    public class GroupAttribute : Attribute
    {
        public string Name;

        public GroupAttribute(string name)
        {
            Name = name;
        }
    }
}
