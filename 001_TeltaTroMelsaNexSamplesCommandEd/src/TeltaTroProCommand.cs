using System.Xml.Serialization;

namespace TeltaTro.Commands
{
    /// <summary>
    /// A host command as commands.xml lists it and as the menu file holds it: its name and menu id
    /// identify it, the other attributes are what the Command Editor edits. A null string leaves its
    /// attribute out, so a diff node carries only what changed.
    /// </summary>
    public class TeltaTroProCommand
    {
        [XmlAttribute] public string Name { get; set; }
        [XmlAttribute] public int MenuId { get; set; }
        [XmlAttribute] public string DisplayText { get; set; }
        [XmlAttribute] public string KeyGesture { get; set; }
        [XmlAttribute] public string LargeIcon { get; set; }
        [XmlAttribute] public string SmallIcon { get; set; }
        [XmlAttribute] public string MenuItemText { get; set; }
        [XmlAttribute] public string MenuItemToggleText { get; set; }
        [XmlAttribute] public string ToolTipDescription { get; set; }
        [XmlAttribute] public string ToolTipDisabledText { get; set; }
        [XmlAttribute] public string ToolTipText { get; set; }
    }
}
