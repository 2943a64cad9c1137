// Stand-in for ComponentOne C1TextBox (C1.Win.C1Input): a TextBox with a Value. While TextDetached
// is false, Value and Text follow each other; while it is true, Value changes only when set or when
// UpdateValueWithCurrentText takes the current text.
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace C1.Win.C1Input
{
    public class C1TextBox : TextBox, ISupportInitialize
    {
        private object value;
        private bool settingText;

        public bool TextDetached { get; set; }
        public ErrorInfo ErrorInfo { get; } = new ErrorInfo();

        public object Value
        {
            get { return value; }
            set
            {
                this.value = value;
                if (TextDetached) return;
                settingText = true;
                Text = value == null || value is DBNull ? "" : value.ToString();
                settingText = false;
            }
        }

        /// <summary>Takes the current text as the value.</summary>
        public bool UpdateValueWithCurrentText()
        {
            value = Text;
            return true;
        }

        protected override void OnTextChanged(EventArgs e)
        {
            if (!TextDetached && !settingText) value = Text;
            base.OnTextChanged(e);
        }

        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }
    }

    /// <summary>How the box reports text that its edit mask rejects.</summary>
    public class ErrorInfo
    {
        public string ErrorMessage { get; set; }
        public string ErrorMessageCaption { get; set; }
        public bool ShowErrorMessage { get; set; }
    }
}
