using System.Drawing;
using System.Windows.Forms;

namespace ZalleDor
{
    partial class Form1
    {
        private System.ComponentModel.IContainer components = null;
        internal MenuStrip menuStrip1;
        internal ToolStripMenuItem fileToolStripMenuItem;
        internal ToolStripMenuItem sortLogOnDateToolStripMenuItem;
        internal ToolStripMenuItem settingsToolStripMenuItem;
        internal ToolStripMenuItem fillFieldsWhenTabbingFromCallToolStripMenuItem;
        internal ToolStripMenuItem voiceNavigationToolStripMenuItem;
        internal ToolStripMenuItem viewToolStripMenuItem;
        internal ToolStripMenuItem statisticsToolStripMenuItem;
        internal ToolStripMenuItem frequencyPrivilegesToolStripMenuItem;
        internal ToolStripMenuItem countryListToolStripMenuItem;
        internal ToolStripMenuItem graphToolStripMenuItem1;
        internal ToolStripMenuItem mapToolStripMenuItem1;
        internal ToolStripMenuItem helpToolStripMenuItem;
        internal ToolStripMenuItem veiwOnlineHelpToolStripMenuItem;
        internal ToolStripMenuItem registerToolStripMenuItem;
        internal ToolStripMenuItem aboutToolStripMenuItem;
        internal TextBox txtEntryCall;
        internal TextBox txtEntryRSTS;
        internal TextBox txtEntryRSTR;
        internal TextBox txtEntrySection;
        internal TextBox txtEntryCountryWorked;
        internal TextBox txtEntryClass;
        internal TextBox txtEntryPrecedence;
        internal TextBox txtEntryCheck;
        internal TextBox txtEntrySerialNoR;
        internal TextBox txtEntryBand;
        internal TextBox txtEntryMode;
        internal TextBox txtEntryFrequency;
        internal TextBox txtEntryDate;
        internal TextBox txtEntryTimeOn;
        internal Label lblNewCntry;
        internal ListView listView1;
        internal ProgressBar progressBar1;
        internal Label lblCountryWorked;
        internal ListBox lstCountryWorked;
        internal Label lblTimeUTC;
        internal Label lblQSOs;
        internal Label lblPoints;
        internal Label lblMultipliers;
        internal Label lblScore;
        internal Button btnOpTime;
        internal Label lblDialogue;
        internal FlowLayoutPanel pnlSections;
        internal Timer fileTimer;
        internal System.ComponentModel.BackgroundWorker backgroundWorker1;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private ToolStripMenuItem MenuItem(string text, System.EventHandler click)
        {
            ToolStripMenuItem item = new ToolStripMenuItem(text);
            item.Click += click;
            return item;
        }

        /// <summary>
        /// A caption above an entry field; every field takes the generic focus colours and voice.
        /// </summary>
        private TextBox EntryField(string name, string caption, int x, int width, KeyPressEventHandler keyPress)
        {
            Label label = new Label();
            label.Text = caption;
            label.Location = new Point(x, 30);
            label.Size = new Size(width + 6, 15);
            Controls.Add(label);
            TextBox textBox = new TextBox();
            textBox.Name = "txtEntry" + name;
            textBox.Location = new Point(x, 46);
            textBox.Width = width;
            textBox.TabIndex = Controls.Count;
            textBox.Enter += TextEntryGenericEnterEvent;
            textBox.Leave += TextEntryGenericLeaveEvent;
            textBox.KeyPress += keyPress;
            Controls.Add(textBox);
            return textBox;
        }

        private Label ScoreLabel(int y)
        {
            Label label = new Label();
            label.Location = new Point(800, y);
            label.Size = new Size(180, 18);
            Controls.Add(label);
            return label;
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            fileToolStripMenuItem = new ToolStripMenuItem("&File");
            sortLogOnDateToolStripMenuItem = MenuItem("Sort Log on Date", sortLogOnDateToolStripMenuItem_Click);
            fileToolStripMenuItem.DropDownItems.Add(sortLogOnDateToolStripMenuItem);
            settingsToolStripMenuItem = new ToolStripMenuItem("&Settings");
            fillFieldsWhenTabbingFromCallToolStripMenuItem = MenuItem("Fill Fields When Tabbing From Call", fillFieldsWhenTabbingFromCallToolStripMenuItem_Click);
            voiceNavigationToolStripMenuItem = MenuItem("Voice Navigation", voiceNavigationToolStripMenuItem_Click);
            settingsToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] { fillFieldsWhenTabbingFromCallToolStripMenuItem, voiceNavigationToolStripMenuItem });
            viewToolStripMenuItem = new ToolStripMenuItem("&View");
            statisticsToolStripMenuItem = MenuItem("Statistics", statisticsToolStripMenuItem_Click);
            frequencyPrivilegesToolStripMenuItem = MenuItem("Frequency Privileges", frequencyPrivilegesToolStripMenuItem_Click);
            countryListToolStripMenuItem = MenuItem("Country List", countryListToolStripMenuItem_Click);
            graphToolStripMenuItem1 = MenuItem("Graph", graphToolStripMenuItem1_Click);
            mapToolStripMenuItem1 = MenuItem("Section Map", mapToolStripMenuItem1_Click);
            viewToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] { statisticsToolStripMenuItem, frequencyPrivilegesToolStripMenuItem, countryListToolStripMenuItem, graphToolStripMenuItem1, mapToolStripMenuItem1 });
            helpToolStripMenuItem = new ToolStripMenuItem("&Help");
            veiwOnlineHelpToolStripMenuItem = MenuItem("View Online Help", veiwOnlineHelpToolStripMenuItem_Click);
            registerToolStripMenuItem = MenuItem("Register", registerToolStripMenuItem_Click);
            aboutToolStripMenuItem = MenuItem("About", aboutToolStripMenuItem_Click);
            helpToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] { veiwOnlineHelpToolStripMenuItem, registerToolStripMenuItem, aboutToolStripMenuItem });
            menuStrip1 = new MenuStrip();
            menuStrip1.Items.AddRange(new ToolStripItem[] { fileToolStripMenuItem, settingsToolStripMenuItem, viewToolStripMenuItem, helpToolStripMenuItem });
            Controls.Add(menuStrip1);
            MainMenuStrip = menuStrip1;

            txtEntryCall = EntryField("Call", "Call", 8, 95, ThisFormTxtEntryKeypressGeneric);
            txtEntryCall.Leave += txtEntryCall_Leave;
            txtEntryRSTS = EntryField("RSTS", "RST S", 109, 40, txtEntryRSTS_KeyPress);
            txtEntryRSTR = EntryField("RSTR", "RST R", 155, 40, txtEntryRSTR_KeyPress);
            txtEntrySection = EntryField("Section", "Section", 201, 50, ThisFormTxtEntryKeypressGeneric);
            txtEntryCountryWorked = EntryField("CountryWorked", "Country", 257, 115, ThisFormTxtEntryKeypressGeneric);
            txtEntryCountryWorked.TextChanged += txtEntryCountryWorked_TextChanged;
            txtEntryClass = EntryField("Class", "Class", 378, 45, ThisFormTxtEntryKeypressGeneric);
            txtEntryClass.Leave += txtEntryClass_Leave;
            txtEntryPrecedence = EntryField("Precedence", "Prec", 429, 40, txtEntryPrecedence_KeyPress);
            txtEntryCheck = EntryField("Check", "Check", 475, 40, txtEntryCheck_KeyPress);
            txtEntrySerialNoR = EntryField("SerialNoR", "Serial", 521, 50, txtEntrySerialNoR_KeyPress);
            txtEntryBand = EntryField("Band", "Band", 577, 40, txtEntryBand_KeyPress);
            txtEntryMode = EntryField("Mode", "Mode", 623, 45, txtEntryMode_KeyPress);
            txtEntryFrequency = EntryField("Frequency", "Frequency", 674, 70, txtEntryFrequency_KeyPress);
            txtEntryDate = EntryField("Date", "Date", 750, 80, ThisFormTxtEntryKeypressGeneric);
            txtEntryTimeOn = EntryField("TimeOn", "Time On", 836, 70, ThisFormTxtEntryKeypressGeneric);
            lblNewCntry = new Label();
            lblNewCntry.Text = "NEW";
            lblNewCntry.ForeColor = Color.Red;
            lblNewCntry.Location = new Point(330, 30);
            lblNewCntry.Size = new Size(40, 15);
            lblNewCntry.Visible = false;
            Controls.Add(lblNewCntry);
            lblNewCntry.BringToFront();

            listView1 = new ListView();
            listView1.View = View.Details;
            listView1.AllowColumnReorder = true;
            listView1.FullRowSelect = true;
            listView1.Location = new Point(8, 80);
            listView1.Size = new Size(780, 380);
            foreach (string caption in new string[] { "Call", "Frequency", "Band", "Mode", "Date", "Time On", "RST S", "RST R", "Section", "Country", "Class", "Prec", "Check", "Serial" })
            {
                listView1.Columns.Add(caption, 60);
            }
            listView1.ColumnReordered += listView1_ColumnReordered;
            listView1.ColumnWidthChanged += listView1_ColumnWidthChanged;
            listView1.MouseDown += listView1_MouseDown;
            Controls.Add(listView1);
            progressBar1 = new ProgressBar();
            progressBar1.Location = new Point(8, 464);
            progressBar1.Size = new Size(780, 14);
            progressBar1.Visible = false;
            Controls.Add(progressBar1);

            lblTimeUTC = ScoreLabel(80);
            lblTimeUTC.Font = new Font(Font.FontFamily, 14f, FontStyle.Bold);
            lblTimeUTC.Height = 26;
            lblQSOs = ScoreLabel(112);
            lblPoints = ScoreLabel(130);
            lblMultipliers = ScoreLabel(148);
            lblScore = ScoreLabel(166);
            btnOpTime = new Button();
            btnOpTime.Text = "Start tracking op time";
            btnOpTime.Location = new Point(800, 190);
            btnOpTime.Size = new Size(180, 24);
            btnOpTime.Click += btnOpTime_Click;
            Controls.Add(btnOpTime);
            lblCountryWorked = ScoreLabel(222);
            lblCountryWorked.Text = "DX countries worked";
            lstCountryWorked = new ListBox();
            lstCountryWorked.Location = new Point(800, 240);
            lstCountryWorked.Size = new Size(180, 110);
            Controls.Add(lstCountryWorked);
            lblDialogue = ScoreLabel(356);
            lblDialogue.Size = new Size(180, 104);
            lblDialogue.BorderStyle = BorderStyle.FixedSingle;

            pnlSections = new FlowLayoutPanel();
            pnlSections.Location = new Point(8, 484);
            pnlSections.Size = new Size(972, 100);
            SectionList.AddSectionLabels(pnlSections, false);
            Controls.Add(pnlSections);

            fileTimer = new Timer(components);
            fileTimer.Interval = 1000;
            fileTimer.Tick += fileTimer_Tick;
            backgroundWorker1 = new System.ComponentModel.BackgroundWorker();
            backgroundWorker1.DoWork += backgroundWorker1_DoWork;
            backgroundWorker1.RunWorkerCompleted += backgroundWorker1_RunWorkerCompleted;

            ClientSize = new Size(990, 592);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            StartPosition = FormStartPosition.CenterScreen;
            Load += Form1_Load;
            FormClosing += Form1_FormClosing;
        }
    }
}
