/*
 * Tree list control that hides the row indicator when built with no arguments and uses
 * MyTreeListViewInfo, which sets the level width to zero.
 */
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.ViewInfo;

namespace SmartContacts
{
    public class CustomTreeList : TreeList
    {
        public CustomTreeList() { OptionsView.ShowIndicator = false; }

        public CustomTreeList(object ignore) : base(ignore) { }

        protected override TreeListViewInfo CreateViewInfo()
        {
            return new MyTreeListViewInfo(this);
        }
    }
}
