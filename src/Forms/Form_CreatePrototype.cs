/*
 * Fixed-size window that asks for a name and, on each click of its button, passes the text box
 * contents to AlphaManager.CreateUser.
 */
using Alpha_Build.Kernel;
using Eto.Drawing;
using Eto.Forms;


namespace Alpha_Build.Forms
{
    class Form_CreatePrototype : Form
    {
        private readonly TextBox nameTextBox;

        public Form_CreatePrototype()
        {
            nameTextBox = new TextBox();
            Title = @"Create Prototype";
            ClientSize = new Size(240, 140);
            Resizable = false;

            var submitButton = new Button { Text = "Push !" };
            submitButton.Click += Button_Click;

            Content = new StackLayout
            {
                Padding = 12,
                Spacing = 8,
                Items =
                {
                    new Label
                    {
                        Text = @"Please enter your name:",
                    },
                    nameTextBox,
                    submitButton

                }
            };
        }
        private void Button_Click(object sender, System.EventArgs e)
        {

            // Runs on every click without any check, so empty or repeated names reach CreateUser
            // unchanged; nothing here closes the window.
            AlphaManager.CreateUser(nameTextBox.Text);
        }
    }
}
