/*
 * Layout page stacking a slider, combo boxes, a colour picker, labelled fields beside Cancel and
 * Ok buttons, and a checkbox list; OK and abort only write a line to the Rhino command line.
 */
using Eto.Forms;
using Rhino;



namespace Alpha_Build.Forms
{
    internal class SetUnitForm : AlphaLayout
    {
        private Button button1;
        private Button button2;

        protected override void InitializeComponent(AlphaLayout.TransferingData mData)
        {
            var comboBox1 = new ComboBox();

            comboBox1.Items.Add("Boron");
            comboBox1.Items.Add("Made");
            comboBox1.Text = "Morian";
            comboBox1.AutoComplete = true;

            AddRow(new Eto.Forms.Slider { }, comboBox1, new Eto.Forms.ComboBox() { ToolTip = "Hello Guys", Text = "BOBO", AutoComplete = true }, new Eto.Forms.ColorPicker() { });
            AddSpace();
            AddRow(button1, button2);
            AddSeparateRow((Control)null, null, null, null, null);
            BeginHorizontal();
            BeginVertical();
            AddRow(new Label { Text = "Field 1" }, new TextBox { });
            AddRow(new Label { Text = "Field 2" }, new ComboBox { });
            EndVertical();
            BeginVertical();
            AddRow(null);
            AddRow(
                       null,
                       new Button { Text = "Cancel" },
                       new Button { Text = "Ok" });
            EndVertical();
            EndHorizontal();

            var dataStore = new string[] { "qwe", " rr", "eee" };
            var checkBoxList = new CheckBoxList
            {
                DataStore = dataStore,
                Orientation = Orientation.Vertical
            };
            AddRow(checkBoxList);
        }

        void mimi(object sender, System.EventArgs e)
        {

        }
        public override void OkTask()
        {
            RhinoApp.WriteLine("Mercy!");
        }
        public override void AbortTask()
        {
            RhinoApp.WriteLine("Damn!!!");
        }
        public override string Title { get { return "Push Unit"; } }
        public SetUnitForm(AlphaLayout.TransferingData m_data) : base(m_data) { }
        public SetUnitForm() : base(null) { }
    }
}
