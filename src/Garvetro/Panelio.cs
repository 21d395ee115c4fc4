/*
 * Builds a fixed form that lays out Grasshopper GUI widgets (colour picker, digit scroller,
 * slider, font list, date picker, parameter proxy) next to standard WinForms controls. It attaches
 * no event handlers, so the form only displays these controls with their initial values.
 */
using Grasshopper.GUI;
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Garvetro
{
    public class Panelio : System.Windows.Forms.Form
    {
        private GH_ColourPicker gH_ColourPicker1;
        private GH_DigitScroller gH_DigitScroller1;
        private GH_Label gH_Label1;
        private GH_Slider_Obsolete gH_Slider_Obsolete1;
        private GH_FontList gH_FontList1;
        private Label label1;
        private ListBox listBox1;
        private Button button1;
        private CheckBox checkBox1;
        private CheckBox checkBox2;
        private RadioButton radioButton1;
        private GroupBox groupBox1;
        private RadioButton radioButton3;
        private RadioButton radioButton2;
        private GH_ArrowControl gH_ArrowControl1;
        private GH_DateTimePicker gH_DateTimePicker1;
        private GH_VariableParamProxy gH_VariableParamProxy1;
        private GH_IconLabel gH_IconLabel1;
        private PictureBox pictureBox1;

        public Panelio()
        {
            InitializeComponent();
        }
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Frees the designer component container only when called from Dispose(), not from a
        /// finalizer, then lets the base Form release its handles and child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Layout is suspended before the properties are set and resumed at the end, so the form
        /// and the group box lay out their children once instead of after each assignment; the
        /// radio buttons and arrow control sit inside groupBox1, so their locations are relative to
        /// that box.
        /// </summary>
        private void InitializeComponent()
        {

            gH_ColourPicker1 = new GH_ColourPicker();
            gH_DigitScroller1 = new GH_DigitScroller();
            gH_Label1 = new GH_Label();
            gH_Slider_Obsolete1 = new GH_Slider_Obsolete();
            gH_FontList1 = new GH_FontList();
            label1 = new Label();
            listBox1 = new ListBox();
            button1 = new Button();
            checkBox1 = new CheckBox();
            checkBox2 = new CheckBox();
            radioButton1 = new RadioButton();
            groupBox1 = new GroupBox();
            radioButton2 = new RadioButton();
            radioButton3 = new RadioButton();
            gH_ArrowControl1 = new GH_ArrowControl();
            gH_DateTimePicker1 = new GH_DateTimePicker();
            gH_VariableParamProxy1 = new GH_VariableParamProxy();
            gH_IconLabel1 = new GH_IconLabel();
            pictureBox1 = new PictureBox();
            groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)pictureBox1).BeginInit();
            SuspendLayout();
            // 
            // gH_ColourPicker1
            // 
            gH_ColourPicker1.AllowNumericInput = true;
            gH_ColourPicker1.Colour = System.Drawing.Color.FromArgb(128, 128, 128);
            gH_ColourPicker1.Location = new System.Drawing.Point(24, 12);
            gH_ColourPicker1.Name = "gH_ColourPicker1";
            gH_ColourPicker1.Padding = new Padding(10);
            gH_ColourPicker1.ShowAlphaSlider = true;
            gH_ColourPicker1.ShowChannelSliders = true;
            gH_ColourPicker1.Size = new System.Drawing.Size(154, 164);
            gH_ColourPicker1.TabIndex = 0;
            // 
            // gH_DigitScroller1
            // 
            gH_DigitScroller1.AllowRadixDrag = true;
            gH_DigitScroller1.AllowTextInput = true;
            gH_DigitScroller1.DecimalPlaces = 2;
            gH_DigitScroller1.Digits = 6;
            gH_DigitScroller1.Location = new System.Drawing.Point(255, 12);
            gH_DigitScroller1.MaximumValue = new decimal(new int[]
{
    -1,
    -1,
    -1,
    0
});
            gH_DigitScroller1.MinimumValue = new decimal(new int[]
{
    -1,
    -1,
    -1,
-2147483648
});
            gH_DigitScroller1.Name = "gH_DigitScroller1";
            gH_DigitScroller1.Prefix = null;
            gH_DigitScroller1.Radix = 4;
            gH_DigitScroller1.ShowTextInputOnDoubleClick = true;
            gH_DigitScroller1.ShowTextInputOnKeyDown = true;
            gH_DigitScroller1.Size = new System.Drawing.Size(298, 24);
            gH_DigitScroller1.Suffix = null;
            gH_DigitScroller1.TabIndex = 1;
            gH_DigitScroller1.Value = new decimal(new int[]
{
    0,
    0,
    0,
    131072
});
            // 
            // gH_Label1
            // 
            gH_Label1.Image = null;
            gH_Label1.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            gH_Label1.Location = new System.Drawing.Point(255, 52);
            gH_Label1.Name = "gH_Label1";
            gH_Label1.Size = new System.Drawing.Size(200, 34);
            gH_Label1.TabIndex = 2;
            gH_Label1.Text = null;
            gH_Label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // gH_Slider_Obsolete1
            // 
            gH_Slider_Obsolete1.DisplayFormat = "{0}";
            gH_Slider_Obsolete1.DrawRail = true;
            gH_Slider_Obsolete1.GripBackColor = System.Drawing.SystemColors.Window;
            gH_Slider_Obsolete1.GripForeColor = System.Drawing.SystemColors.WindowText;
            gH_Slider_Obsolete1.Location = new System.Drawing.Point(50, 391);
            gH_Slider_Obsolete1.Max = 1D;
            gH_Slider_Obsolete1.Min = 0D;
            gH_Slider_Obsolete1.Name = "gH_Slider_Obsolete1";
            gH_Slider_Obsolete1.NumericFormat = "##0.00";
            gH_Slider_Obsolete1.Size = new System.Drawing.Size(255, 29);
            gH_Slider_Obsolete1.TabIndex = 3;
            gH_Slider_Obsolete1.TextInputMode = GH_SliderInputMode.Float;
            gH_Slider_Obsolete1.TickFrequency = 10;
            gH_Slider_Obsolete1.Value = 0.5D;
            gH_Slider_Obsolete1.ValueF = 0.5F;
            // 
            // gH_FontList1
            // 
            gH_FontList1.DisplayText = "";
            gH_FontList1.Filter = "";
            gH_FontList1.FontSize = 8.25F;
            gH_FontList1.FontStyle = System.Drawing.FontStyle.Regular;
            gH_FontList1.Location = new System.Drawing.Point(538, 145);
            gH_FontList1.Name = "gH_FontList1";
            gH_FontList1.Size = new System.Drawing.Size(200, 100);
            gH_FontList1.TabIndex = 4;
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new System.Drawing.Point(494, 314);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(35, 13);
            label1.TabIndex = 5;
            label1.Text = "label1";
            // 
            // listBox1
            // 
            listBox1.FormattingEnabled = true;
            listBox1.Location = new System.Drawing.Point(618, 283);
            listBox1.Name = "listBox1";
            listBox1.Size = new System.Drawing.Size(120, 95);
            listBox1.TabIndex = 6;
            // 
            // button1
            // 
            button1.Location = new System.Drawing.Point(618, 391);
            button1.Name = "button1";
            button1.Size = new System.Drawing.Size(75, 23);
            button1.TabIndex = 7;
            button1.Text = "button1";
            button1.UseVisualStyleBackColor = true;
            // 
            // checkBox1
            // 
            checkBox1.AutoSize = true;
            checkBox1.Location = new System.Drawing.Point(473, 396);
            checkBox1.Name = "checkBox1";
            checkBox1.Size = new System.Drawing.Size(80, 17);
            checkBox1.TabIndex = 8;
            checkBox1.Text = "checkBox1";
            checkBox1.UseVisualStyleBackColor = true;
            // 
            // checkBox2
            // 
            checkBox2.AutoSize = true;
            checkBox2.Location = new System.Drawing.Point(473, 373);
            checkBox2.Name = "checkBox2";
            checkBox2.Size = new System.Drawing.Size(80, 17);
            checkBox2.TabIndex = 9;
            checkBox2.Text = "checkBox2";
            checkBox2.UseVisualStyleBackColor = true;
            // 
            // radioButton1
            // 
            radioButton1.AutoSize = true;
            radioButton1.Location = new System.Drawing.Point(6, 19);
            radioButton1.Name = "radioButton1";
            radioButton1.Size = new System.Drawing.Size(85, 17);
            radioButton1.TabIndex = 10;
            radioButton1.TabStop = true;
            radioButton1.Text = "radioButton1";
            radioButton1.UseVisualStyleBackColor = true;
            // 
            // groupBox1
            // 
            groupBox1.Controls.Add(gH_ArrowControl1);
            groupBox1.Controls.Add(radioButton3);
            groupBox1.Controls.Add(radioButton2);
            groupBox1.Controls.Add(radioButton1);
            groupBox1.Location = new System.Drawing.Point(12, 173);
            groupBox1.Name = "groupBox1";
            groupBox1.Size = new System.Drawing.Size(200, 100);
            groupBox1.TabIndex = 11;
            groupBox1.TabStop = false;
            groupBox1.Text = "groupBox1";
            // 
            // radioButton2
            // 
            radioButton2.AutoSize = true;
            radioButton2.Location = new System.Drawing.Point(6, 42);
            radioButton2.Name = "radioButton2";
            radioButton2.Size = new System.Drawing.Size(85, 17);
            radioButton2.TabIndex = 11;
            radioButton2.TabStop = true;
            radioButton2.Text = "radioButton2";
            radioButton2.UseVisualStyleBackColor = true;
            // 
            // radioButton3
            // 
            radioButton3.AutoSize = true;
            radioButton3.Location = new System.Drawing.Point(6, 65);
            radioButton3.Name = "radioButton3";
            radioButton3.Size = new System.Drawing.Size(85, 17);
            radioButton3.TabIndex = 12;
            radioButton3.TabStop = true;
            radioButton3.Text = "radioButton3";
            radioButton3.UseVisualStyleBackColor = true;

            //
            // gH_ArrowControl1
            //
            gH_ArrowControl1.Location = new System.Drawing.Point(186, 31);
            gH_ArrowControl1.Name = "gH_ArrowControl1";
            gH_ArrowControl1.Size = new System.Drawing.Size(150, 150);
            gH_ArrowControl1.TabIndex = 12;
            // 
            // gH_DateTimePicker1
            // 
            gH_DateTimePicker1.Location = new System.Drawing.Point(237, 92);
            gH_DateTimePicker1.Name = "gH_DateTimePicker1";
            gH_DateTimePicker1.Size = new System.Drawing.Size(271, 209);
            gH_DateTimePicker1.TabIndex = 12;
            // 
            // gH_VariableParamProxy1
            // 
            gH_VariableParamProxy1.BackColor = System.Drawing.SystemColors.Window;
            gH_VariableParamProxy1.Deleted = false;
            gH_VariableParamProxy1.ID = new Guid("00000000-0000-0000-0000-000000000000");
            gH_VariableParamProxy1.Location = new System.Drawing.Point(122, 314);
            gH_VariableParamProxy1.Mutable = true;
            gH_VariableParamProxy1.Name = "gH_VariableParamProxy1";
            gH_VariableParamProxy1.NickName = null;
            gH_VariableParamProxy1.Padding = new Padding(0, 0, 0, 2);
            gH_VariableParamProxy1.Size = new System.Drawing.Size(240, 21);
            gH_VariableParamProxy1.TabIndex = 13;
            gH_VariableParamProxy1.Variable = false;
            // 
            // gH_IconLabel1
            // 
            gH_IconLabel1.AutoSize = true;
            gH_IconLabel1.LabelIcon = null;
            gH_IconLabel1.Location = new System.Drawing.Point(634, 72);
            gH_IconLabel1.Name = "gH_IconLabel1";
            gH_IconLabel1.Size = new System.Drawing.Size(80, 13);
            gH_IconLabel1.TabIndex = 14;
            gH_IconLabel1.Text = "gH_IconLabel1";
            // 
            // pictureBox1
            // 
            pictureBox1.Location = new System.Drawing.Point(628, 12);
            pictureBox1.Name = "pictureBox1";
            pictureBox1.Size = new System.Drawing.Size(100, 50);
            pictureBox1.TabIndex = 15;
            pictureBox1.TabStop = false;
            // 
            // Panelio
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(800, 450);
            Controls.Add(pictureBox1);
            Controls.Add(gH_IconLabel1);
            Controls.Add(gH_VariableParamProxy1);
            Controls.Add(gH_DateTimePicker1);
            Controls.Add(groupBox1);
            Controls.Add(checkBox2);
            Controls.Add(checkBox1);
            Controls.Add(button1);
            Controls.Add(listBox1);
            Controls.Add(label1);
            Controls.Add(gH_FontList1);
            Controls.Add(gH_Slider_Obsolete1);
            Controls.Add(gH_Label1);
            Controls.Add(gH_DigitScroller1);
            Controls.Add(gH_ColourPicker1);
            Name = "Panelio";
            Text = "Panelio";
            groupBox1.ResumeLayout(false);
            groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)pictureBox1).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
