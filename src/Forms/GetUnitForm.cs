/*
 * Layout page holding a single list box in one row; its OK and abort actions do nothing and the
 * transferred data is ignored.
 */
using Eto.Forms;

namespace Alpha_Build.Forms
{
    internal class GetUnitForm : AlphaLayout
    {
        private ListBox listBox1;
        protected sealed override void InitializeComponent(AlphaLayout.TransferingData mData)
        {
            listBox1 = new ListBox();

            SuspendLayout();
            // listBox1
            listBox1.TabIndex = 0;
            AddRow(listBox1);

            // GetUnitForm
            ClientSize = new Eto.Drawing.Size(482, 409);

            ResumeLayout();
        }
        public override void OkTask()
        {


        }
        public override void AbortTask()
        {
        }

        public override string Title { get { return "Get Unit"; } }
        public GetUnitForm(AlphaLayout.TransferingData m_data) : base(m_data) { }
        public GetUnitForm() : base(null) { }
    }
}
