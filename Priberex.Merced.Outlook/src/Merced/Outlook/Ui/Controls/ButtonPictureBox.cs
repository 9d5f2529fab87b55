/*
 * Makes a picture box act as part of a ButtonEx: each mouse enter, press, release and leave is
 * first handled by the picture box itself, then passed to the attached Button. The button is
 * attached through the Button property or SetButton, and every mouse handler expects one to be
 * set. ButtonAvalable lets callers check that the attached button still exists and is not being
 * disposed.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Priberex.Merced.Outlook.Ui.Controls
{
    public class ButtonPictureBox : PictureBoxEx, IStylable
    {
        #region Private Members

        private IContainer components;

        #endregion

        #region Constructors and Destructors

        public ButtonPictureBox()
        {
            InitializeComponent();
        }

        public ButtonEx Button { get; set; }

        /// <summary>
        /// Adding to the container means the container disposes this control when it is disposed.
        /// </summary>
        public ButtonPictureBox(IContainer container)
        {
            container.Add(this);

            InitializeComponent();
        }

        #endregion

        #region Button Routines

        /// <summary>
        /// Replaces any previously attached button.
        /// </summary>
        public void SetButton(ButtonEx button)
        {
            Button = button;
        }

        #endregion

        #region Button Events

        /// <summary>
        /// Calls base first, so the control's own MouseEnter handlers run before the button reacts.
        /// </summary>
        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);

            Button.MouseEntered();
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);

            Button.MouseButtonDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);

            Button.MouseButtonUp(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);

            Button.MouseLeft();
        }

        #endregion

        public bool ButtonAvalable
        {
            get
            {
                // True only when a button is attached and it is neither disposed nor being
                // disposed.
                return (Button != null && (!Button.IsDisposed && !Button.Disposing));
            }
        }

        #region Clean up

        protected override void Dispose(bool disposing)
        {
            // Owned components are released only on explicit disposal, not during finalization.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
        }

        #endregion
    }
}
