using System;

namespace Teldavex.Controls
{
    /// <summary>
    /// Describes how a group row is shown: the group's value and the text displayed for it, which
    /// GroupingInfo.SetDisplayValues fills in and a DisplayGroup handler may change.
    /// </summary>
    public class GroupDisplayEventArgs : EventArgs
    {
        public GroupDisplayEventArgs(IGroupRow row, GroupingInfo groupingInfo)
        {
            Row = row;
            GroupingInfo = groupingInfo;
            Value = row.Value;
        }

        public IGroupRow Row { get; }
        public GroupingInfo GroupingInfo { get; }
        public object Value { get; set; }
        public string DisplayValue { get; set; }
    }
}
