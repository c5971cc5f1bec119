// Replacement for the UI library's editor settings objects (DevExpress.XtraEditors.Repository): the Properties of each editor.
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;

namespace DevExpress.XtraEditors.Repository
{
    public class RepositoryItem : Component, ISupportInitialize
    {
        private Control ownerEdit;

        // The editor these settings belong to: its Appearance sets that editor's colours and font.
        internal Control OwnerEdit
        {
            get { return ownerEdit; }
            set { ownerEdit = value; Appearance = new AppearanceObject(value); }
        }

        public string Name { get; set; }
        public AppearanceObject Appearance { get; private set; } = new AppearanceObject();
        public AppearanceObject AppearanceReadOnly { get; } = new AppearanceObject();
        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel();
        public bool AutoHeight { get; set; } = true;
        public bool AllowFocused { get; set; } = true;
        public bool ReadOnly { get; set; }
        public BorderStyles BorderStyle { get; set; }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }

    public class RepositoryItemButtonEdit : RepositoryItem
    {
        public EditorButtonCollection Buttons { get; } = new EditorButtonCollection();
        public TextEditStyles TextEditStyle { get; set; }
        public bool UseParentBackground { get; set; }
    }

    public class RepositoryItemPopupContainerEdit : RepositoryItemButtonEdit
    {
    }

    public class RepositoryItemMemoEdit : RepositoryItem
    {
    }

    public class RepositoryItemPictureEdit : RepositoryItem
    {
        public bool ShowMenu { get; set; }
        public PictureSizeMode SizeMode { get; set; }
    }

    public class RepositoryItemProgressBar : RepositoryItem
    {
        private int maximum = 100;

        public bool ShowTitle { get; set; }

        public int Maximum
        {
            get { return maximum; }
            set { maximum = value; OwnerEdit.Invalidate(); }
        }
    }
}
