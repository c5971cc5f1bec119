/*
 * Supplies view info for CustomTreeList. After the base class builds its resources, it uses
 * reflection to call the non-public SetLevelWidth on RC with 0, and InvokeMember throws
 * MissingMethodException if that method is absent.
 */
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.ViewInfo;
using System.Reflection;

namespace SmartContacts
{
    public class MyTreeListViewInfo : TreeListViewInfo
    {
        public MyTreeListViewInfo(CustomTreeList tree) : base(tree) { }

        public override void CreateResources() 
        {
            base.CreateResources();
            RC.GetType().InvokeMember("SetLevelWidth", BindingFlags.InvokeMethod | BindingFlags.Instance | BindingFlags.NonPublic, null, RC, new object[] { 0 });
        }
    }
}
