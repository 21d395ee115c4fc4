/*
 * Base for dialog pages built on an Eto dynamic layout; subclasses add their controls, a title,
 * and OK and abort actions.
 */
namespace Alpha_Build.Forms
{
    public abstract class AlphaLayout : Eto.Forms.DynamicLayout
    {
        public AlphaLayout(TransferingData data)
        {
            Spacing = new Eto.Drawing.Size(5, 10);
            SuspendLayout();
            // Called from the base constructor, so it runs before any subclass constructor body;
            // data may be null.
            InitializeComponent(data);
            ResumeLayout();
        }

        protected abstract void InitializeComponent(TransferingData data);
        public abstract void OkTask();
        public abstract void AbortTask();
        public abstract string Title { get; }

        public class TransferingData
        {
            public int sigama;
            public bool F1;
            public System.Collections.Generic.List<string> names;
            public TransferingData() { }
        }
    }
}
