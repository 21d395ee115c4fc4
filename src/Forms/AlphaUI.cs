using Eto.Forms;

namespace Alpha_Build.Forms
{
    /// <summary>
    /// Dialog around an AlphaLayout: OK runs its OkTask, Abort its AbortTask, and both close.
    /// </summary>
    public class AlphaUI : Dialog
    {
        public AlphaUI(AlphaLayout layout)
        {
            Title = layout.Title;
            var ok = new Button { Text = "OK" };
            ok.Click += (s, e) => { layout.OkTask(); Close(); };
            var abort = new Button { Text = "Abort" };
            abort.Click += (s, e) => { layout.AbortTask(); Close(); };
            var content = new DynamicLayout { Padding = 10, Spacing = new Eto.Drawing.Size(5, 10) };
            content.AddRow(layout);
            content.AddSeparateRow(null, ok, abort);
            Content = content;
        }
    }
}
