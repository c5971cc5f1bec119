/*
 * Turns a picture editor into an image button that swaps its shown image on click, hover and mouse
 * leave. Each swap happens only when the matching image property is set, so a null image leaves
 * the current picture in place.
 */
using System.Drawing;
using DevExpress.XtraEditors;
using System.ComponentModel;

namespace SmartContacts
{
    [Description("Picture as button.")]
    public class PictureButton : PictureEdit
    {
        #region Properties

        [Category("Button images")]
        public Image HoverImage { get; set; }
        [Category("Button images")]
        public Image NormalImage { get; set; }
        [Category("Button images")]
        public Image SelectedImage { get; set; }

        #endregion

        #region Methods

        protected override void OnClick(System.EventArgs e)
        {
            // The selected image stays until a mouse leave restores the normal image.
            if (SelectedImage != null) { Image = SelectedImage; }
            base.OnClick(e);
        }

        protected override void OnMouseHover(System.EventArgs e)
        {
            if (HoverImage != null) { Image = HoverImage; }
            base.OnMouseHover(e);
        }

        protected override void OnMouseLeave(System.EventArgs e)
        {
            if (NormalImage != null) { Image = NormalImage; }
            base.OnMouseLeave(e);
        }

        #endregion
    }
}
