using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
namespace QrDisplayTray
{
    partial class Form1
    {
        public Form1()
        {
            InitializeComponent();
        }

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.TabPage settingtabpage;
        private System.Windows.Forms.TabPage generaltabpage;
        private System.Windows.Forms.TabPage applicationtabpage;
        private System.Windows.Forms.TabPage advertisementtabpage;
        private System.Windows.Forms.TabPage tmstabpage;
        private System.Windows.Forms.TabPage voicetabpage;
        private System.Windows.Forms.TabPage dqrtabpage;
        private System.Windows.Forms.TabPage audiotabpage;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.TextBox porttxt;
        private System.Windows.Forms.TextBox porthelptxt;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.GroupBox commongrp;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox companytxt;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox shoptxt;
        private System.Windows.Forms.Button volumecontrolbtn;
        private System.Windows.Forms.Label compressimagelbl;
        private System.Windows.Forms.Label ignoresizelbl;
        private System.Windows.Forms.Label colorrlbl;
        private System.Windows.Forms.TextBox colorrtxt;
        private System.Windows.Forms.Label colorglbl;
        private System.Windows.Forms.TextBox colorgtxt;
        private System.Windows.Forms.Label colorblbl;
        private System.Windows.Forms.TextBox colorbtxt;
        private System.Windows.Forms.Button colorbtn;
        private System.Windows.Forms.Button setcolorbtn;
        private System.Windows.Forms.GroupBox comgrp;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Button refreshportbtn;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.Label serialstatuslbl;
        private System.Windows.Forms.Label chunklbl;
        private System.Windows.Forms.Label chunkdelaylbl;
        private System.Windows.Forms.Label mslbl;
        private System.Windows.Forms.Button comporttestbtn;
        private System.Windows.Forms.GroupBox apigrp;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.TextBox apitxt;
        private System.Windows.Forms.Button apitestbtn;
        private System.Windows.Forms.GroupBox mqttgrp;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.Label label16;
        private System.Windows.Forms.Label label17;
        private System.Windows.Forms.Label label18;
        private System.Windows.Forms.Button mqtttestbtn;
        private System.Windows.Forms.CheckBox autostartappchk;
        private System.Windows.Forms.CheckBox autostartchk;
        private System.Windows.Forms.Label label19;
        private System.Windows.Forms.Button startbtn;
        private System.Windows.Forms.Button stopbtn;
        private System.Windows.Forms.CheckBox onqradvertisementchk;
        private System.Windows.Forms.TextBox afterqradtimetxt;
        private System.Windows.Forms.Label label20;
        private System.Windows.Forms.CheckBox onpendingadvertisementchk;
        private System.Windows.Forms.TextBox afterpendingadtimetxt;
        private System.Windows.Forms.Label label21;
        private System.Windows.Forms.CheckBox onsuccessadvertisementchk;
        private System.Windows.Forms.TextBox aftersuccessadtimetxt;
        private System.Windows.Forms.Label label22;
        private System.Windows.Forms.CheckBox onfailadvertisementchk;
        private System.Windows.Forms.TextBox afterfailadtimetxt;
        private System.Windows.Forms.Label label23;
        private System.Windows.Forms.CheckBox oncanceladvertisementchk;
        private System.Windows.Forms.TextBox aftercanceladtimetxt;
        private System.Windows.Forms.Label label24;
        private System.Windows.Forms.CheckBox onwelcomeadvertisementchk;
        private System.Windows.Forms.TextBox afterwelcomeadtimetxt;
        private System.Windows.Forms.Label label25;
        private System.Windows.Forms.Label label26;
        private System.Windows.Forms.TextBox betweenimagetimetxt;
        private System.Windows.Forms.Label label27;
        private System.Windows.Forms.Label label28;
        private System.Windows.Forms.TextBox serialtypetxt;
        private System.Windows.Forms.Label label29;
        private System.Windows.Forms.ComboBox audiodrivercombo;
        private System.Windows.Forms.CheckBox amazoncallbacklogchk;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripButton addtoolstripbtn;
        private System.Windows.Forms.ToolStripButton removetoolstripbtn;
        private System.Windows.Forms.ToolStripButton removealltoolstripbtn;
        private System.Windows.Forms.ToolStripButton removenotexisttoolstripbtn;
        private System.Windows.Forms.ListBox advertisementlist;
        private System.Windows.Forms.Label label30;
        private System.Windows.Forms.TextBox tmsservertxt;
        private System.Windows.Forms.Label label31;
        private System.Windows.Forms.TextBox tmsmerchantnametxt;
        private System.Windows.Forms.Label label32;
        private System.Windows.Forms.TextBox tmsapikeytxt;
        private System.Windows.Forms.Label label33;
        private System.Windows.Forms.TextBox tmsposnametxt;
        private System.Windows.Forms.CheckBox tmsautostartchk;
        private System.Windows.Forms.Button tmsstartbtn;
        private System.Windows.Forms.Button tmsstopbtn;
        private System.Windows.Forms.PictureBox tmsstatuspicturebox;
        private System.Windows.Forms.Label tmsstatuslbl;
        private System.Windows.Forms.CheckBox tmsstoprefreshchk;
        private System.Windows.Forms.Button tmsclearlogbtn;
        private System.Windows.Forms.TextBox tmslogtxt;
        private System.Windows.Forms.CheckBox voiceqrchk;
        private System.Windows.Forms.TextBox voiceqrgrammertxt;
        private System.Windows.Forms.CheckBox voicesuccesschk;
        private System.Windows.Forms.TextBox voicesuccessgrammertxt;
        private System.Windows.Forms.CheckBox voicefailchk;
        private System.Windows.Forms.TextBox voicefailgrammertxt;
        private System.Windows.Forms.CheckBox voicependingchk;
        private System.Windows.Forms.TextBox voicependinggrammertxt;
        private System.Windows.Forms.CheckBox voicewelcomechk;
        private System.Windows.Forms.TextBox voicewelcomegrammertxt;
        private System.Windows.Forms.CheckBox voicecancelchk;
        private System.Windows.Forms.TextBox voicecancelgrammertxt;
        private System.Windows.Forms.Label label34;
        private System.Windows.Forms.TextBox voiceratetxt;
        private System.Windows.Forms.Label label35;
        private System.Windows.Forms.TextBox voicevolumetxt;
        private System.Windows.Forms.Label label36;
        private System.Windows.Forms.ComboBox voicegendercombo;
        private System.Windows.Forms.Label label37;
        private System.Windows.Forms.ComboBox voiceagecombo;
        private System.Windows.Forms.Button voicetestbtn;
        private System.Windows.Forms.CheckBox dqrqrchk;
        private System.Windows.Forms.CheckBox dqrsuccesschk;
        private System.Windows.Forms.CheckBox dqrfailchk;
        private System.Windows.Forms.CheckBox dqrpendingchk;
        private System.Windows.Forms.CheckBox dqrwelcomechk;
        private System.Windows.Forms.CheckBox dqrcancelchk;
        private System.Windows.Forms.Button dqrrefreshbtn;
        private System.Windows.Forms.DataGridView dqrdgv;
        private System.Windows.Forms.Label mp3sizelbl;
        private System.Windows.Forms.TextBox mp3sizetxt;
        private System.Windows.Forms.CheckBox texttomp3chk;
        private System.Windows.Forms.CheckBox texttomp3apichk;
        private System.Windows.Forms.CheckBox textasmp3chk;
        private System.Windows.Forms.CheckBox savemp3chk;
        private System.Windows.Forms.Label langlbl;
        private System.Windows.Forms.ComboBox langcmb;
        private System.Windows.Forms.LinkLabel registerlinklbl;
        private System.Windows.Forms.Label versionlbl;
        private System.Windows.Forms.Button savebtn;
        private System.Windows.Forms.Button closebtn;
        private System.Windows.Forms.Button exitbtn;
        private System.Windows.Forms.Timer serialchecktimer;
        private System.Windows.Forms.Timer tmsstatustimer;
        private System.Windows.Forms.Timer tmslogtimer;
        private System.Windows.Forms.Form waitForm;
        private System.Windows.Forms.Label waitlbl;

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.settingtabpage = new System.Windows.Forms.TabPage();
            this.generaltabpage = new System.Windows.Forms.TabPage();
            this.applicationtabpage = new System.Windows.Forms.TabPage();
            this.advertisementtabpage = new System.Windows.Forms.TabPage();
            this.tmstabpage = new System.Windows.Forms.TabPage();
            this.voicetabpage = new System.Windows.Forms.TabPage();
            this.dqrtabpage = new System.Windows.Forms.TabPage();
            this.audiotabpage = new System.Windows.Forms.TabPage();
            this.label14 = new System.Windows.Forms.Label();
            this.porttxt = new System.Windows.Forms.TextBox();
            this.porthelptxt = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.displaysetcmb = new System.Windows.Forms.ComboBox();
            this.commongrp = new System.Windows.Forms.GroupBox();
            this.label2 = new System.Windows.Forms.Label();
            this.welcometxt = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.companytxt = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.shoptxt = new System.Windows.Forms.TextBox();
            this.portraitchk = new System.Windows.Forms.CheckBox();
            this.playaudiochk = new System.Windows.Forms.CheckBox();
            this.volumecontrolbtn = new System.Windows.Forms.Button();
            this.compressimagelbl = new System.Windows.Forms.Label();
            this.compressimagetxt = new System.Windows.Forms.TextBox();
            this.ignoresizelbl = new System.Windows.Forms.Label();
            this.colorrlbl = new System.Windows.Forms.Label();
            this.colorrtxt = new System.Windows.Forms.TextBox();
            this.colorglbl = new System.Windows.Forms.Label();
            this.colorgtxt = new System.Windows.Forms.TextBox();
            this.colorblbl = new System.Windows.Forms.Label();
            this.colorbtxt = new System.Windows.Forms.TextBox();
            this.colorbtn = new System.Windows.Forms.Button();
            this.setcolorbtn = new System.Windows.Forms.Button();
            this.comgrp = new System.Windows.Forms.GroupBox();
            this.label5 = new System.Windows.Forms.Label();
            this.comportcmb = new System.Windows.Forms.ComboBox();
            this.refreshportbtn = new System.Windows.Forms.Button();
            this.label6 = new System.Windows.Forms.Label();
            this.baudratetxt = new System.Windows.Forms.TextBox();
            this.rtschk = new System.Windows.Forms.CheckBox();
            this.dtrchk = new System.Windows.Forms.CheckBox();
            this.label7 = new System.Windows.Forms.Label();
            this.writebuffersizetxt = new System.Windows.Forms.TextBox();
            this.label8 = new System.Windows.Forms.Label();
            this.readbuffersizetxt = new System.Windows.Forms.TextBox();
            this.label9 = new System.Windows.Forms.Label();
            this.writetimetxt = new System.Windows.Forms.TextBox();
            this.label10 = new System.Windows.Forms.Label();
            this.readtimetxt = new System.Windows.Forms.TextBox();
            this.label11 = new System.Windows.Forms.Label();
            this.serialstatuslbl = new System.Windows.Forms.Label();
            this.chunklbl = new System.Windows.Forms.Label();
            this.chunktxt = new System.Windows.Forms.TextBox();
            this.chunkdelaylbl = new System.Windows.Forms.Label();
            this.chunkdelaytxt = new System.Windows.Forms.TextBox();
            this.mslbl = new System.Windows.Forms.Label();
            this.comporttestbtn = new System.Windows.Forms.Button();
            this.apigrp = new System.Windows.Forms.GroupBox();
            this.label12 = new System.Windows.Forms.Label();
            this.apitxt = new System.Windows.Forms.TextBox();
            this.apitestbtn = new System.Windows.Forms.Button();
            this.mqttgrp = new System.Windows.Forms.GroupBox();
            this.label13 = new System.Windows.Forms.Label();
            this.hosttxt = new System.Windows.Forms.TextBox();
            this.label15 = new System.Windows.Forms.Label();
            this.mqttporttxt = new System.Windows.Forms.TextBox();
            this.label16 = new System.Windows.Forms.Label();
            this.usernametxt = new System.Windows.Forms.TextBox();
            this.label17 = new System.Windows.Forms.Label();
            this.passwordtxt = new System.Windows.Forms.TextBox();
            this.label18 = new System.Windows.Forms.Label();
            this.topictxt = new System.Windows.Forms.TextBox();
            this.mqtttestbtn = new System.Windows.Forms.Button();
            this.autostartappchk = new System.Windows.Forms.CheckBox();
            this.autostartchk = new System.Windows.Forms.CheckBox();
            this.label19 = new System.Windows.Forms.Label();
            this.startbtn = new System.Windows.Forms.Button();
            this.stopbtn = new System.Windows.Forms.Button();
            this.onqradvertisementchk = new System.Windows.Forms.CheckBox();
            this.afterqradtimetxt = new System.Windows.Forms.TextBox();
            this.label20 = new System.Windows.Forms.Label();
            this.onpendingadvertisementchk = new System.Windows.Forms.CheckBox();
            this.afterpendingadtimetxt = new System.Windows.Forms.TextBox();
            this.label21 = new System.Windows.Forms.Label();
            this.onsuccessadvertisementchk = new System.Windows.Forms.CheckBox();
            this.aftersuccessadtimetxt = new System.Windows.Forms.TextBox();
            this.label22 = new System.Windows.Forms.Label();
            this.onfailadvertisementchk = new System.Windows.Forms.CheckBox();
            this.afterfailadtimetxt = new System.Windows.Forms.TextBox();
            this.label23 = new System.Windows.Forms.Label();
            this.oncanceladvertisementchk = new System.Windows.Forms.CheckBox();
            this.aftercanceladtimetxt = new System.Windows.Forms.TextBox();
            this.label24 = new System.Windows.Forms.Label();
            this.onwelcomeadvertisementchk = new System.Windows.Forms.CheckBox();
            this.afterwelcomeadtimetxt = new System.Windows.Forms.TextBox();
            this.label25 = new System.Windows.Forms.Label();
            this.label26 = new System.Windows.Forms.Label();
            this.betweenimagetimetxt = new System.Windows.Forms.TextBox();
            this.label27 = new System.Windows.Forms.Label();
            this.label28 = new System.Windows.Forms.Label();
            this.serialtypetxt = new System.Windows.Forms.TextBox();
            this.label29 = new System.Windows.Forms.Label();
            this.audiodrivercombo = new System.Windows.Forms.ComboBox();
            this.amazoncallbacklogchk = new System.Windows.Forms.CheckBox();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.addtoolstripbtn = new System.Windows.Forms.ToolStripButton();
            this.removetoolstripbtn = new System.Windows.Forms.ToolStripButton();
            this.removealltoolstripbtn = new System.Windows.Forms.ToolStripButton();
            this.removenotexisttoolstripbtn = new System.Windows.Forms.ToolStripButton();
            this.advertisementlist = new System.Windows.Forms.ListBox();
            this.label30 = new System.Windows.Forms.Label();
            this.tmsservertxt = new System.Windows.Forms.TextBox();
            this.label31 = new System.Windows.Forms.Label();
            this.tmsmerchantnametxt = new System.Windows.Forms.TextBox();
            this.label32 = new System.Windows.Forms.Label();
            this.tmsapikeytxt = new System.Windows.Forms.TextBox();
            this.label33 = new System.Windows.Forms.Label();
            this.tmsposnametxt = new System.Windows.Forms.TextBox();
            this.tmsautostartchk = new System.Windows.Forms.CheckBox();
            this.tmsstartbtn = new System.Windows.Forms.Button();
            this.tmsstopbtn = new System.Windows.Forms.Button();
            this.tmsstatuspicturebox = new System.Windows.Forms.PictureBox();
            this.tmsstatuslbl = new System.Windows.Forms.Label();
            this.tmsstoprefreshchk = new System.Windows.Forms.CheckBox();
            this.tmsclearlogbtn = new System.Windows.Forms.Button();
            this.tmslogtxt = new System.Windows.Forms.TextBox();
            this.voiceqrchk = new System.Windows.Forms.CheckBox();
            this.voiceqrgrammertxt = new System.Windows.Forms.TextBox();
            this.voicesuccesschk = new System.Windows.Forms.CheckBox();
            this.voicesuccessgrammertxt = new System.Windows.Forms.TextBox();
            this.voicefailchk = new System.Windows.Forms.CheckBox();
            this.voicefailgrammertxt = new System.Windows.Forms.TextBox();
            this.voicependingchk = new System.Windows.Forms.CheckBox();
            this.voicependinggrammertxt = new System.Windows.Forms.TextBox();
            this.voicewelcomechk = new System.Windows.Forms.CheckBox();
            this.voicewelcomegrammertxt = new System.Windows.Forms.TextBox();
            this.voicecancelchk = new System.Windows.Forms.CheckBox();
            this.voicecancelgrammertxt = new System.Windows.Forms.TextBox();
            this.label34 = new System.Windows.Forms.Label();
            this.voiceratetxt = new System.Windows.Forms.TextBox();
            this.label35 = new System.Windows.Forms.Label();
            this.voicevolumetxt = new System.Windows.Forms.TextBox();
            this.label36 = new System.Windows.Forms.Label();
            this.voicegendercombo = new System.Windows.Forms.ComboBox();
            this.label37 = new System.Windows.Forms.Label();
            this.voiceagecombo = new System.Windows.Forms.ComboBox();
            this.voicetestbtn = new System.Windows.Forms.Button();
            this.dqrqrchk = new System.Windows.Forms.CheckBox();
            this.dqrsuccesschk = new System.Windows.Forms.CheckBox();
            this.dqrfailchk = new System.Windows.Forms.CheckBox();
            this.dqrpendingchk = new System.Windows.Forms.CheckBox();
            this.dqrwelcomechk = new System.Windows.Forms.CheckBox();
            this.dqrcancelchk = new System.Windows.Forms.CheckBox();
            this.dqrrefreshbtn = new System.Windows.Forms.Button();
            this.dqrdgv = new System.Windows.Forms.DataGridView();
            this.mp3sizelbl = new System.Windows.Forms.Label();
            this.mp3sizetxt = new System.Windows.Forms.TextBox();
            this.texttomp3chk = new System.Windows.Forms.CheckBox();
            this.texttomp3apichk = new System.Windows.Forms.CheckBox();
            this.textasmp3chk = new System.Windows.Forms.CheckBox();
            this.savemp3chk = new System.Windows.Forms.CheckBox();
            this.langlbl = new System.Windows.Forms.Label();
            this.langcmb = new System.Windows.Forms.ComboBox();
            this.registerlinklbl = new System.Windows.Forms.LinkLabel();
            this.versionlbl = new System.Windows.Forms.Label();
            this.savebtn = new System.Windows.Forms.Button();
            this.closebtn = new System.Windows.Forms.Button();
            this.exitbtn = new System.Windows.Forms.Button();
            this.serialchecktimer = new System.Windows.Forms.Timer(this.components);
            this.tmsstatustimer = new System.Windows.Forms.Timer(this.components);
            this.tmslogtimer = new System.Windows.Forms.Timer(this.components);
            this.waitForm = new System.Windows.Forms.Form();
            this.waitlbl = new System.Windows.Forms.Label();
            this.tabControl1.SuspendLayout();
            this.settingtabpage.SuspendLayout();
            this.generaltabpage.SuspendLayout();
            this.applicationtabpage.SuspendLayout();
            this.advertisementtabpage.SuspendLayout();
            this.tmstabpage.SuspendLayout();
            this.voicetabpage.SuspendLayout();
            this.dqrtabpage.SuspendLayout();
            this.audiotabpage.SuspendLayout();
            this.commongrp.SuspendLayout();
            this.comgrp.SuspendLayout();
            this.apigrp.SuspendLayout();
            this.mqttgrp.SuspendLayout();
            this.toolStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dqrdgv)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tmsstatuspicturebox)).BeginInit();
            this.SuspendLayout();
            // tabControl1
            this.tabControl1.Controls.Add(this.settingtabpage);
            this.tabControl1.Controls.Add(this.generaltabpage);
            this.tabControl1.Controls.Add(this.applicationtabpage);
            this.tabControl1.Controls.Add(this.advertisementtabpage);
            this.tabControl1.Controls.Add(this.tmstabpage);
            this.tabControl1.Controls.Add(this.voicetabpage);
            this.tabControl1.Controls.Add(this.dqrtabpage);
            this.tabControl1.Controls.Add(this.audiotabpage);
            this.tabControl1.Location = new System.Drawing.Point(8, 8);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.Size = new System.Drawing.Size(804, 600);
            this.tabControl1.TabIndex = 0;
            this.tabControl1.SelectedIndexChanged += new System.EventHandler(this.tabControl1_SelectedIndexChanged);
            // settingtabpage
            this.settingtabpage.Controls.Add(this.label14);
            this.settingtabpage.Controls.Add(this.porttxt);
            this.settingtabpage.Controls.Add(this.porthelptxt);
            this.settingtabpage.Location = new System.Drawing.Point(4, 22);
            this.settingtabpage.Name = "Setting";
            this.settingtabpage.Size = new System.Drawing.Size(796, 574);
            this.settingtabpage.TabIndex = 1;
            this.settingtabpage.Text = "Setting";
            this.settingtabpage.UseVisualStyleBackColor = true;
            // generaltabpage
            this.generaltabpage.Controls.Add(this.label1);
            this.generaltabpage.Controls.Add(this.displaysetcmb);
            this.generaltabpage.Controls.Add(this.commongrp);
            this.generaltabpage.Controls.Add(this.comgrp);
            this.generaltabpage.Controls.Add(this.apigrp);
            this.generaltabpage.Controls.Add(this.mqttgrp);
            this.generaltabpage.Location = new System.Drawing.Point(4, 22);
            this.generaltabpage.Name = "GeneralTABPAGE";
            this.generaltabpage.Size = new System.Drawing.Size(796, 574);
            this.generaltabpage.TabIndex = 2;
            this.generaltabpage.Text = "Display";
            this.generaltabpage.UseVisualStyleBackColor = true;
            // applicationtabpage
            this.applicationtabpage.Controls.Add(this.autostartappchk);
            this.applicationtabpage.Controls.Add(this.autostartchk);
            this.applicationtabpage.Controls.Add(this.label19);
            this.applicationtabpage.Controls.Add(this.startbtn);
            this.applicationtabpage.Controls.Add(this.stopbtn);
            this.applicationtabpage.Location = new System.Drawing.Point(4, 22);
            this.applicationtabpage.Name = "tabPage2";
            this.applicationtabpage.Size = new System.Drawing.Size(796, 574);
            this.applicationtabpage.TabIndex = 3;
            this.applicationtabpage.Text = "Application";
            this.applicationtabpage.UseVisualStyleBackColor = true;
            this.applicationtabpage.Click += new System.EventHandler(this.applicationtabpage_Click);
            // advertisementtabpage
            this.advertisementtabpage.Controls.Add(this.onqradvertisementchk);
            this.advertisementtabpage.Controls.Add(this.afterqradtimetxt);
            this.advertisementtabpage.Controls.Add(this.label20);
            this.advertisementtabpage.Controls.Add(this.onpendingadvertisementchk);
            this.advertisementtabpage.Controls.Add(this.afterpendingadtimetxt);
            this.advertisementtabpage.Controls.Add(this.label21);
            this.advertisementtabpage.Controls.Add(this.onsuccessadvertisementchk);
            this.advertisementtabpage.Controls.Add(this.aftersuccessadtimetxt);
            this.advertisementtabpage.Controls.Add(this.label22);
            this.advertisementtabpage.Controls.Add(this.onfailadvertisementchk);
            this.advertisementtabpage.Controls.Add(this.afterfailadtimetxt);
            this.advertisementtabpage.Controls.Add(this.label23);
            this.advertisementtabpage.Controls.Add(this.oncanceladvertisementchk);
            this.advertisementtabpage.Controls.Add(this.aftercanceladtimetxt);
            this.advertisementtabpage.Controls.Add(this.label24);
            this.advertisementtabpage.Controls.Add(this.onwelcomeadvertisementchk);
            this.advertisementtabpage.Controls.Add(this.afterwelcomeadtimetxt);
            this.advertisementtabpage.Controls.Add(this.label25);
            this.advertisementtabpage.Controls.Add(this.label26);
            this.advertisementtabpage.Controls.Add(this.betweenimagetimetxt);
            this.advertisementtabpage.Controls.Add(this.label27);
            this.advertisementtabpage.Controls.Add(this.label28);
            this.advertisementtabpage.Controls.Add(this.serialtypetxt);
            this.advertisementtabpage.Controls.Add(this.label29);
            this.advertisementtabpage.Controls.Add(this.audiodrivercombo);
            this.advertisementtabpage.Controls.Add(this.amazoncallbacklogchk);
            this.advertisementtabpage.Controls.Add(this.toolStrip1);
            this.advertisementtabpage.Controls.Add(this.advertisementlist);
            this.advertisementtabpage.Location = new System.Drawing.Point(4, 22);
            this.advertisementtabpage.Name = "Advertisement Settings";
            this.advertisementtabpage.Size = new System.Drawing.Size(796, 574);
            this.advertisementtabpage.TabIndex = 4;
            this.advertisementtabpage.Text = "Advertisement";
            this.advertisementtabpage.UseVisualStyleBackColor = true;
            // tmstabpage
            this.tmstabpage.Controls.Add(this.label30);
            this.tmstabpage.Controls.Add(this.tmsservertxt);
            this.tmstabpage.Controls.Add(this.label31);
            this.tmstabpage.Controls.Add(this.tmsmerchantnametxt);
            this.tmstabpage.Controls.Add(this.label32);
            this.tmstabpage.Controls.Add(this.tmsapikeytxt);
            this.tmstabpage.Controls.Add(this.label33);
            this.tmstabpage.Controls.Add(this.tmsposnametxt);
            this.tmstabpage.Controls.Add(this.tmsautostartchk);
            this.tmstabpage.Controls.Add(this.tmsstartbtn);
            this.tmstabpage.Controls.Add(this.tmsstopbtn);
            this.tmstabpage.Controls.Add(this.tmsstatuspicturebox);
            this.tmstabpage.Controls.Add(this.tmsstatuslbl);
            this.tmstabpage.Controls.Add(this.tmsstoprefreshchk);
            this.tmstabpage.Controls.Add(this.tmsclearlogbtn);
            this.tmstabpage.Controls.Add(this.tmslogtxt);
            this.tmstabpage.Location = new System.Drawing.Point(4, 22);
            this.tmstabpage.Name = "TMS Remote Settings";
            this.tmstabpage.Size = new System.Drawing.Size(796, 574);
            this.tmstabpage.TabIndex = 5;
            this.tmstabpage.Text = "TMS Remote";
            this.tmstabpage.UseVisualStyleBackColor = true;
            // voicetabpage
            this.voicetabpage.Controls.Add(this.voiceqrchk);
            this.voicetabpage.Controls.Add(this.voiceqrgrammertxt);
            this.voicetabpage.Controls.Add(this.voicesuccesschk);
            this.voicetabpage.Controls.Add(this.voicesuccessgrammertxt);
            this.voicetabpage.Controls.Add(this.voicefailchk);
            this.voicetabpage.Controls.Add(this.voicefailgrammertxt);
            this.voicetabpage.Controls.Add(this.voicependingchk);
            this.voicetabpage.Controls.Add(this.voicependinggrammertxt);
            this.voicetabpage.Controls.Add(this.voicewelcomechk);
            this.voicetabpage.Controls.Add(this.voicewelcomegrammertxt);
            this.voicetabpage.Controls.Add(this.voicecancelchk);
            this.voicetabpage.Controls.Add(this.voicecancelgrammertxt);
            this.voicetabpage.Controls.Add(this.label34);
            this.voicetabpage.Controls.Add(this.voiceratetxt);
            this.voicetabpage.Controls.Add(this.label35);
            this.voicetabpage.Controls.Add(this.voicevolumetxt);
            this.voicetabpage.Controls.Add(this.label36);
            this.voicetabpage.Controls.Add(this.voicegendercombo);
            this.voicetabpage.Controls.Add(this.label37);
            this.voicetabpage.Controls.Add(this.voiceagecombo);
            this.voicetabpage.Controls.Add(this.voicetestbtn);
            this.voicetabpage.Location = new System.Drawing.Point(4, 22);
            this.voicetabpage.Name = "Voice Settings";
            this.voicetabpage.Size = new System.Drawing.Size(796, 574);
            this.voicetabpage.TabIndex = 6;
            this.voicetabpage.Text = "Voice";
            this.voicetabpage.UseVisualStyleBackColor = true;
            // dqrtabpage
            this.dqrtabpage.Controls.Add(this.dqrqrchk);
            this.dqrtabpage.Controls.Add(this.dqrsuccesschk);
            this.dqrtabpage.Controls.Add(this.dqrfailchk);
            this.dqrtabpage.Controls.Add(this.dqrpendingchk);
            this.dqrtabpage.Controls.Add(this.dqrwelcomechk);
            this.dqrtabpage.Controls.Add(this.dqrcancelchk);
            this.dqrtabpage.Controls.Add(this.dqrrefreshbtn);
            this.dqrtabpage.Controls.Add(this.dqrdgv);
            this.dqrtabpage.Location = new System.Drawing.Point(4, 22);
            this.dqrtabpage.Name = "DQRQR Settings";
            this.dqrtabpage.Size = new System.Drawing.Size(796, 574);
            this.dqrtabpage.TabIndex = 7;
            this.dqrtabpage.Text = "D-QR";
            this.dqrtabpage.UseVisualStyleBackColor = true;
            // audiotabpage
            this.audiotabpage.Controls.Add(this.mp3sizelbl);
            this.audiotabpage.Controls.Add(this.mp3sizetxt);
            this.audiotabpage.Controls.Add(this.texttomp3chk);
            this.audiotabpage.Controls.Add(this.texttomp3apichk);
            this.audiotabpage.Controls.Add(this.textasmp3chk);
            this.audiotabpage.Controls.Add(this.savemp3chk);
            this.audiotabpage.Controls.Add(this.langlbl);
            this.audiotabpage.Controls.Add(this.langcmb);
            this.audiotabpage.Location = new System.Drawing.Point(4, 22);
            this.audiotabpage.Name = "Audio Settings";
            this.audiotabpage.Size = new System.Drawing.Size(796, 574);
            this.audiotabpage.TabIndex = 8;
            this.audiotabpage.Text = "Audio";
            this.audiotabpage.UseVisualStyleBackColor = true;
            // label14
            this.label14.AutoSize = true;
            this.label14.Location = new System.Drawing.Point(12, 15);
            this.label14.Name = "label14";
            this.label14.TabIndex = 9;
            this.label14.Text = "Remote port";
            this.label14.Click += new System.EventHandler(this.label14_Click);
            // porttxt
            this.porttxt.Location = new System.Drawing.Point(130, 12);
            this.porttxt.Name = "porttxt";
            this.porttxt.Size = new System.Drawing.Size(120, 20);
            this.porttxt.TabIndex = 10;
            this.porttxt.TextChanged += new System.EventHandler(this.porttxt_TextChanged);
            this.porttxt.Text = "8053";
            // porthelptxt
            this.porthelptxt.Location = new System.Drawing.Point(12, 42);
            this.porthelptxt.Name = "porthelptxt";
            this.porthelptxt.Size = new System.Drawing.Size(770, 520);
            this.porthelptxt.TabIndex = 11;
            this.porthelptxt.Multiline = true;
            this.porthelptxt.ReadOnly = true;
            this.porthelptxt.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.porthelptxt.WordWrap = false;
            // label1
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 15);
            this.label1.Name = "label1";
            this.label1.TabIndex = 12;
            this.label1.Text = "Display type";
            // displaysetcmb
            this.displaysetcmb.Location = new System.Drawing.Point(130, 12);
            this.displaysetcmb.Name = "displaysetcmb";
            this.displaysetcmb.Size = new System.Drawing.Size(330, 21);
            this.displaysetcmb.TabIndex = 13;
            this.displaysetcmb.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.displaysetcmb.SelectedIndexChanged += new System.EventHandler(this.displaysetcmb_SelectedIndexChanged);
            // commongrp
            this.commongrp.Controls.Add(this.label2);
            this.commongrp.Controls.Add(this.welcometxt);
            this.commongrp.Controls.Add(this.label3);
            this.commongrp.Controls.Add(this.companytxt);
            this.commongrp.Controls.Add(this.label4);
            this.commongrp.Controls.Add(this.shoptxt);
            this.commongrp.Controls.Add(this.portraitchk);
            this.commongrp.Controls.Add(this.playaudiochk);
            this.commongrp.Controls.Add(this.volumecontrolbtn);
            this.commongrp.Controls.Add(this.compressimagelbl);
            this.commongrp.Controls.Add(this.compressimagetxt);
            this.commongrp.Controls.Add(this.ignoresizelbl);
            this.commongrp.Controls.Add(this.colorrlbl);
            this.commongrp.Controls.Add(this.colorrtxt);
            this.commongrp.Controls.Add(this.colorglbl);
            this.commongrp.Controls.Add(this.colorgtxt);
            this.commongrp.Controls.Add(this.colorblbl);
            this.commongrp.Controls.Add(this.colorbtxt);
            this.commongrp.Controls.Add(this.colorbtn);
            this.commongrp.Controls.Add(this.setcolorbtn);
            this.commongrp.Location = new System.Drawing.Point(8, 40);
            this.commongrp.Name = "commongrp";
            this.commongrp.Size = new System.Drawing.Size(778, 215);
            this.commongrp.TabIndex = 14;
            this.commongrp.Text = "Common settings";
            // label2
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(12, 23);
            this.label2.Name = "label2";
            this.label2.TabIndex = 15;
            this.label2.Text = "Welcome message";
            // welcometxt
            this.welcometxt.Location = new System.Drawing.Point(130, 20);
            this.welcometxt.Name = "welcometxt";
            this.welcometxt.Size = new System.Drawing.Size(330, 20);
            this.welcometxt.TabIndex = 16;
            // label3
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(12, 51);
            this.label3.Name = "label3";
            this.label3.TabIndex = 17;
            this.label3.Text = "Company name";
            // companytxt
            this.companytxt.Location = new System.Drawing.Point(130, 48);
            this.companytxt.Name = "companytxt";
            this.companytxt.Size = new System.Drawing.Size(330, 20);
            this.companytxt.TabIndex = 18;
            // label4
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(12, 79);
            this.label4.Name = "label4";
            this.label4.TabIndex = 19;
            this.label4.Text = "Shop name";
            // shoptxt
            this.shoptxt.Location = new System.Drawing.Point(130, 76);
            this.shoptxt.Name = "shoptxt";
            this.shoptxt.Size = new System.Drawing.Size(330, 20);
            this.shoptxt.TabIndex = 20;
            // portraitchk
            this.portraitchk.Location = new System.Drawing.Point(12, 108);
            this.portraitchk.Name = "portraitchk";
            this.portraitchk.Size = new System.Drawing.Size(94, 24);
            this.portraitchk.TabIndex = 21;
            this.portraitchk.Text = "Portrait";
            // playaudiochk
            this.playaudiochk.Location = new System.Drawing.Point(130, 108);
            this.playaudiochk.Name = "playaudiochk";
            this.playaudiochk.Size = new System.Drawing.Size(110, 24);
            this.playaudiochk.TabIndex = 22;
            this.playaudiochk.Text = "Play audio";
            // volumecontrolbtn
            this.volumecontrolbtn.Location = new System.Drawing.Point(260, 106);
            this.volumecontrolbtn.Name = "volumecontrolbtn";
            this.volumecontrolbtn.Size = new System.Drawing.Size(130, 27);
            this.volumecontrolbtn.TabIndex = 23;
            this.volumecontrolbtn.Text = "Volume control";
            this.volumecontrolbtn.Click += new System.EventHandler(this.volumecontrolbtn_Click);
            // compressimagelbl
            this.compressimagelbl.AutoSize = true;
            this.compressimagelbl.Location = new System.Drawing.Point(12, 145);
            this.compressimagelbl.Name = "compressimagelbl";
            this.compressimagelbl.TabIndex = 24;
            this.compressimagelbl.Text = "Compress image (KB)";
            // compressimagetxt
            this.compressimagetxt.Location = new System.Drawing.Point(170, 142);
            this.compressimagetxt.Name = "compressimagetxt";
            this.compressimagetxt.Size = new System.Drawing.Size(70, 20);
            this.compressimagetxt.TabIndex = 25;
            this.compressimagetxt.Text = "-1";
            this.compressimagetxt.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.compressimagetxt_KeyPress);
            // ignoresizelbl
            this.ignoresizelbl.AutoSize = true;
            this.ignoresizelbl.Location = new System.Drawing.Point(250, 145);
            this.ignoresizelbl.Name = "ignoresizelbl";
            this.ignoresizelbl.TabIndex = 26;
            this.ignoresizelbl.Text = "0 or less: image size not limited";
            // colorrlbl
            this.colorrlbl.AutoSize = true;
            this.colorrlbl.Location = new System.Drawing.Point(12, 181);
            this.colorrlbl.Name = "colorrlbl";
            this.colorrlbl.TabIndex = 27;
            this.colorrlbl.Text = "R";
            // colorrtxt
            this.colorrtxt.Location = new System.Drawing.Point(34, 178);
            this.colorrtxt.Name = "colorrtxt";
            this.colorrtxt.Size = new System.Drawing.Size(50, 20);
            this.colorrtxt.TabIndex = 28;
            this.colorrtxt.Text = "0";
            this.colorrtxt.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.colorrtxt_KeyPress);
            this.colorrtxt.TextChanged += new System.EventHandler(this.colorrtxt_TextChanged);
            // colorglbl
            this.colorglbl.AutoSize = true;
            this.colorglbl.Location = new System.Drawing.Point(94, 181);
            this.colorglbl.Name = "colorglbl";
            this.colorglbl.TabIndex = 29;
            this.colorglbl.Text = "G";
            // colorgtxt
            this.colorgtxt.Location = new System.Drawing.Point(116, 178);
            this.colorgtxt.Name = "colorgtxt";
            this.colorgtxt.Size = new System.Drawing.Size(50, 20);
            this.colorgtxt.TabIndex = 30;
            this.colorgtxt.Text = "0";
            this.colorgtxt.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.colorgtxt_KeyPress);
            this.colorgtxt.TextChanged += new System.EventHandler(this.colorgtxt_TextChanged);
            // colorblbl
            this.colorblbl.AutoSize = true;
            this.colorblbl.Location = new System.Drawing.Point(176, 181);
            this.colorblbl.Name = "colorblbl";
            this.colorblbl.TabIndex = 31;
            this.colorblbl.Text = "B";
            // colorbtxt
            this.colorbtxt.Location = new System.Drawing.Point(198, 178);
            this.colorbtxt.Name = "colorbtxt";
            this.colorbtxt.Size = new System.Drawing.Size(50, 20);
            this.colorbtxt.TabIndex = 32;
            this.colorbtxt.Text = "0";
            this.colorbtxt.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.colorbtxt_KeyPress);
            this.colorbtxt.TextChanged += new System.EventHandler(this.colorbtxt_TextChanged);
            // colorbtn
            this.colorbtn.Location = new System.Drawing.Point(258, 176);
            this.colorbtn.Name = "colorbtn";
            this.colorbtn.Size = new System.Drawing.Size(30, 25);
            this.colorbtn.TabIndex = 33;
            this.colorbtn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            // setcolorbtn
            this.setcolorbtn.Location = new System.Drawing.Point(298, 175);
            this.setcolorbtn.Name = "setcolorbtn";
            this.setcolorbtn.Size = new System.Drawing.Size(170, 27);
            this.setcolorbtn.TabIndex = 34;
            this.setcolorbtn.Text = "Background colour...";
            this.setcolorbtn.Click += new System.EventHandler(this.setcolorbtn_Click);
            // comgrp
            this.comgrp.Controls.Add(this.label5);
            this.comgrp.Controls.Add(this.comportcmb);
            this.comgrp.Controls.Add(this.refreshportbtn);
            this.comgrp.Controls.Add(this.label6);
            this.comgrp.Controls.Add(this.baudratetxt);
            this.comgrp.Controls.Add(this.rtschk);
            this.comgrp.Controls.Add(this.dtrchk);
            this.comgrp.Controls.Add(this.label7);
            this.comgrp.Controls.Add(this.writebuffersizetxt);
            this.comgrp.Controls.Add(this.label8);
            this.comgrp.Controls.Add(this.readbuffersizetxt);
            this.comgrp.Controls.Add(this.label9);
            this.comgrp.Controls.Add(this.writetimetxt);
            this.comgrp.Controls.Add(this.label10);
            this.comgrp.Controls.Add(this.readtimetxt);
            this.comgrp.Controls.Add(this.label11);
            this.comgrp.Controls.Add(this.serialstatuslbl);
            this.comgrp.Controls.Add(this.chunklbl);
            this.comgrp.Controls.Add(this.chunktxt);
            this.comgrp.Controls.Add(this.chunkdelaylbl);
            this.comgrp.Controls.Add(this.chunkdelaytxt);
            this.comgrp.Controls.Add(this.mslbl);
            this.comgrp.Controls.Add(this.comporttestbtn);
            this.comgrp.Location = new System.Drawing.Point(8, 297);
            this.comgrp.Name = "comgrp";
            this.comgrp.Size = new System.Drawing.Size(668, 264);
            this.comgrp.TabIndex = 35;
            this.comgrp.Text = "Serial port";
            // label5
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(12, 25);
            this.label5.Name = "label5";
            this.label5.TabIndex = 36;
            this.label5.Text = "COM port";
            // comportcmb
            this.comportcmb.Location = new System.Drawing.Point(110, 22);
            this.comportcmb.Name = "comportcmb";
            this.comportcmb.Size = new System.Drawing.Size(200, 21);
            this.comportcmb.TabIndex = 37;
            // refreshportbtn
            this.refreshportbtn.Location = new System.Drawing.Point(320, 20);
            this.refreshportbtn.Name = "refreshportbtn";
            this.refreshportbtn.Size = new System.Drawing.Size(80, 27);
            this.refreshportbtn.TabIndex = 38;
            this.refreshportbtn.Text = "Refresh";
            this.refreshportbtn.Click += new System.EventHandler(this.refreshportbtn_Click);
            // label6
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(12, 53);
            this.label6.Name = "label6";
            this.label6.TabIndex = 39;
            this.label6.Text = "Baud rate";
            // baudratetxt
            this.baudratetxt.Location = new System.Drawing.Point(110, 50);
            this.baudratetxt.Name = "baudratetxt";
            this.baudratetxt.Size = new System.Drawing.Size(100, 20);
            this.baudratetxt.TabIndex = 40;
            this.baudratetxt.Text = "115200";
            this.baudratetxt.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.baudratetxt_KeyPress);
            // rtschk
            this.rtschk.Location = new System.Drawing.Point(230, 48);
            this.rtschk.Name = "rtschk";
            this.rtschk.Size = new System.Drawing.Size(54, 24);
            this.rtschk.TabIndex = 41;
            this.rtschk.Text = "RTS";
            // dtrchk
            this.dtrchk.Location = new System.Drawing.Point(300, 48);
            this.dtrchk.Name = "dtrchk";
            this.dtrchk.Size = new System.Drawing.Size(54, 24);
            this.dtrchk.TabIndex = 42;
            this.dtrchk.Text = "DTR";
            // label7
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(12, 81);
            this.label7.Name = "label7";
            this.label7.TabIndex = 43;
            this.label7.Text = "Write buffer";
            // writebuffersizetxt
            this.writebuffersizetxt.Location = new System.Drawing.Point(110, 78);
            this.writebuffersizetxt.Name = "writebuffersizetxt";
            this.writebuffersizetxt.Size = new System.Drawing.Size(100, 20);
            this.writebuffersizetxt.TabIndex = 44;
            this.writebuffersizetxt.Text = "-1";
            this.writebuffersizetxt.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.writebuffersizetxt_KeyPress);
            // label8
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(230, 81);
            this.label8.Name = "label8";
            this.label8.TabIndex = 45;
            this.label8.Text = "Read buffer";
            // readbuffersizetxt
            this.readbuffersizetxt.Location = new System.Drawing.Point(330, 78);
            this.readbuffersizetxt.Name = "readbuffersizetxt";
            this.readbuffersizetxt.Size = new System.Drawing.Size(100, 20);
            this.readbuffersizetxt.TabIndex = 46;
            this.readbuffersizetxt.Text = "-1";
            this.readbuffersizetxt.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.readbuffersizetxt_KeyPress);
            // label9
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(12, 109);
            this.label9.Name = "label9";
            this.label9.TabIndex = 47;
            this.label9.Text = "Write timeout";
            // writetimetxt
            this.writetimetxt.Location = new System.Drawing.Point(110, 106);
            this.writetimetxt.Name = "writetimetxt";
            this.writetimetxt.Size = new System.Drawing.Size(100, 20);
            this.writetimetxt.TabIndex = 48;
            this.writetimetxt.Text = "5000";
            this.writetimetxt.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.writetimetxt_KeyPress);
            // label10
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(230, 109);
            this.label10.Name = "label10";
            this.label10.TabIndex = 49;
            this.label10.Text = "Read timeout";
            // readtimetxt
            this.readtimetxt.Location = new System.Drawing.Point(330, 106);
            this.readtimetxt.Name = "readtimetxt";
            this.readtimetxt.Size = new System.Drawing.Size(100, 20);
            this.readtimetxt.TabIndex = 50;
            this.readtimetxt.Text = "5000";
            this.readtimetxt.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.readtimetxt_KeyPress);
            // label11
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(12, 137);
            this.label11.Name = "label11";
            this.label11.TabIndex = 51;
            this.label11.Text = "Status";
            // serialstatuslbl
            this.serialstatuslbl.AutoSize = true;
            this.serialstatuslbl.Location = new System.Drawing.Point(110, 137);
            this.serialstatuslbl.Name = "serialstatuslbl";
            this.serialstatuslbl.TabIndex = 52;
            this.serialstatuslbl.Text = "NOT CONNECTED";
            // chunklbl
            this.chunklbl.AutoSize = true;
            this.chunklbl.Location = new System.Drawing.Point(12, 166);
            this.chunklbl.Name = "chunklbl";
            this.chunklbl.TabIndex = 53;
            this.chunklbl.Text = "Chunk (bytes)";
            // chunktxt
            this.chunktxt.Location = new System.Drawing.Point(110, 163);
            this.chunktxt.Name = "chunktxt";
            this.chunktxt.Size = new System.Drawing.Size(100, 20);
            this.chunktxt.TabIndex = 54;
            this.chunktxt.Text = "2000";
            this.chunktxt.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.chunktxt_KeyPress);
            // chunkdelaylbl
            this.chunkdelaylbl.AutoSize = true;
            this.chunkdelaylbl.Location = new System.Drawing.Point(230, 166);
            this.chunkdelaylbl.Name = "chunkdelaylbl";
            this.chunkdelaylbl.TabIndex = 55;
            this.chunkdelaylbl.Text = "Chunk delay";
            // chunkdelaytxt
            this.chunkdelaytxt.Location = new System.Drawing.Point(330, 163);
            this.chunkdelaytxt.Name = "chunkdelaytxt";
            this.chunkdelaytxt.Size = new System.Drawing.Size(100, 20);
            this.chunkdelaytxt.TabIndex = 56;
            this.chunkdelaytxt.Text = "10";
            this.chunkdelaytxt.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.chunkdelaytxt_KeyPress);
            // mslbl
            this.mslbl.AutoSize = true;
            this.mslbl.Location = new System.Drawing.Point(436, 166);
            this.mslbl.Name = "mslbl";
            this.mslbl.TabIndex = 57;
            this.mslbl.Text = "ms";
            // comporttestbtn
            this.comporttestbtn.Location = new System.Drawing.Point(92, 191);
            this.comporttestbtn.Name = "comporttestbtn";
            this.comporttestbtn.Size = new System.Drawing.Size(120, 27);
            this.comporttestbtn.TabIndex = 58;
            this.comporttestbtn.Text = "Test";
            this.comporttestbtn.Click += new System.EventHandler(this.comporttestbtn_Click);
            // apigrp
            this.apigrp.Controls.Add(this.label12);
            this.apigrp.Controls.Add(this.apitxt);
            this.apigrp.Controls.Add(this.apitestbtn);
            this.apigrp.Location = new System.Drawing.Point(8, 297);
            this.apigrp.Name = "apigrp";
            this.apigrp.Size = new System.Drawing.Size(778, 118);
            this.apigrp.TabIndex = 59;
            this.apigrp.Text = "REST API";
            // label12
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(12, 33);
            this.label12.Name = "label12";
            this.label12.TabIndex = 60;
            this.label12.Text = "API URL";
            // apitxt
            this.apitxt.Location = new System.Drawing.Point(110, 30);
            this.apitxt.Name = "apitxt";
            this.apitxt.Size = new System.Drawing.Size(650, 20);
            this.apitxt.TabIndex = 61;
            // apitestbtn
            this.apitestbtn.Location = new System.Drawing.Point(73, 81);
            this.apitestbtn.Name = "apitestbtn";
            this.apitestbtn.Size = new System.Drawing.Size(120, 27);
            this.apitestbtn.TabIndex = 62;
            this.apitestbtn.Text = "Test";
            this.apitestbtn.Click += new System.EventHandler(this.apitestbtn_Click);
            // mqttgrp
            this.mqttgrp.Controls.Add(this.label13);
            this.mqttgrp.Controls.Add(this.hosttxt);
            this.mqttgrp.Controls.Add(this.label15);
            this.mqttgrp.Controls.Add(this.mqttporttxt);
            this.mqttgrp.Controls.Add(this.label16);
            this.mqttgrp.Controls.Add(this.usernametxt);
            this.mqttgrp.Controls.Add(this.label17);
            this.mqttgrp.Controls.Add(this.passwordtxt);
            this.mqttgrp.Controls.Add(this.label18);
            this.mqttgrp.Controls.Add(this.topictxt);
            this.mqttgrp.Controls.Add(this.mqtttestbtn);
            this.mqttgrp.Location = new System.Drawing.Point(8, 297);
            this.mqttgrp.Name = "mqttgrp";
            this.mqttgrp.Size = new System.Drawing.Size(469, 179);
            this.mqttgrp.TabIndex = 63;
            this.mqttgrp.Text = "MQTT";
            // label13
            this.label13.AutoSize = true;
            this.label13.Location = new System.Drawing.Point(12, 23);
            this.label13.Name = "label13";
            this.label13.TabIndex = 64;
            this.label13.Text = "Host";
            // hosttxt
            this.hosttxt.Location = new System.Drawing.Point(110, 20);
            this.hosttxt.Name = "hosttxt";
            this.hosttxt.Size = new System.Drawing.Size(340, 20);
            this.hosttxt.TabIndex = 65;
            // label15
            this.label15.AutoSize = true;
            this.label15.Location = new System.Drawing.Point(12, 48);
            this.label15.Name = "label15";
            this.label15.TabIndex = 66;
            this.label15.Text = "Port";
            // mqttporttxt
            this.mqttporttxt.Location = new System.Drawing.Point(110, 45);
            this.mqttporttxt.Name = "mqttporttxt";
            this.mqttporttxt.Size = new System.Drawing.Size(340, 20);
            this.mqttporttxt.TabIndex = 67;
            // label16
            this.label16.AutoSize = true;
            this.label16.Location = new System.Drawing.Point(12, 73);
            this.label16.Name = "label16";
            this.label16.TabIndex = 68;
            this.label16.Text = "User name";
            // usernametxt
            this.usernametxt.Location = new System.Drawing.Point(110, 70);
            this.usernametxt.Name = "usernametxt";
            this.usernametxt.Size = new System.Drawing.Size(340, 20);
            this.usernametxt.TabIndex = 69;
            // label17
            this.label17.AutoSize = true;
            this.label17.Location = new System.Drawing.Point(12, 98);
            this.label17.Name = "label17";
            this.label17.TabIndex = 70;
            this.label17.Text = "Password";
            // passwordtxt
            this.passwordtxt.Location = new System.Drawing.Point(110, 95);
            this.passwordtxt.Name = "passwordtxt";
            this.passwordtxt.Size = new System.Drawing.Size(340, 20);
            this.passwordtxt.TabIndex = 71;
            this.passwordtxt.UseSystemPasswordChar = true;
            // label18
            this.label18.AutoSize = true;
            this.label18.Location = new System.Drawing.Point(12, 123);
            this.label18.Name = "label18";
            this.label18.TabIndex = 72;
            this.label18.Text = "Topic";
            // topictxt
            this.topictxt.Location = new System.Drawing.Point(110, 120);
            this.topictxt.Name = "topictxt";
            this.topictxt.Size = new System.Drawing.Size(340, 20);
            this.topictxt.TabIndex = 73;
            // mqtttestbtn
            this.mqtttestbtn.Location = new System.Drawing.Point(110, 145);
            this.mqtttestbtn.Name = "mqtttestbtn";
            this.mqtttestbtn.Size = new System.Drawing.Size(120, 27);
            this.mqtttestbtn.TabIndex = 74;
            this.mqtttestbtn.Text = "Test";
            this.mqtttestbtn.Click += new System.EventHandler(this.mqtttestbtn_Click);
            // autostartappchk
            this.autostartappchk.Location = new System.Drawing.Point(12, 12);
            this.autostartappchk.Name = "autostartappchk";
            this.autostartappchk.Size = new System.Drawing.Size(414, 24);
            this.autostartappchk.TabIndex = 75;
            this.autostartappchk.Text = "Start this app at Windows logon (scheduled task)";
            this.autostartappchk.CheckedChanged += new System.EventHandler(this.autostartappchk_CheckedChanged);
            this.autostartappchk.Click += new System.EventHandler(this.autostartappchk_Click);
            // autostartchk
            this.autostartchk.Location = new System.Drawing.Point(12, 42);
            this.autostartchk.Name = "autostartchk";
            this.autostartchk.Size = new System.Drawing.Size(254, 24);
            this.autostartchk.TabIndex = 76;
            this.autostartchk.Text = "Application shortcut created";
            // label19
            this.label19.AutoSize = true;
            this.label19.Location = new System.Drawing.Point(12, 79);
            this.label19.Name = "label19";
            this.label19.TabIndex = 77;
            this.label19.Text = "Local API listener";
            // startbtn
            this.startbtn.Location = new System.Drawing.Point(170, 72);
            this.startbtn.Name = "startbtn";
            this.startbtn.Size = new System.Drawing.Size(80, 27);
            this.startbtn.TabIndex = 78;
            this.startbtn.Text = "Start";
            this.startbtn.Click += new System.EventHandler(this.startbtn_Click);
            // stopbtn
            this.stopbtn.Location = new System.Drawing.Point(260, 72);
            this.stopbtn.Name = "stopbtn";
            this.stopbtn.Size = new System.Drawing.Size(80, 27);
            this.stopbtn.TabIndex = 79;
            this.stopbtn.Text = "Stop";
            this.stopbtn.Click += new System.EventHandler(this.stopbtn_Click);
            // onqradvertisementchk
            this.onqradvertisementchk.Location = new System.Drawing.Point(12, 12);
            this.onqradvertisementchk.Name = "onqradvertisementchk";
            this.onqradvertisementchk.Size = new System.Drawing.Size(190, 24);
            this.onqradvertisementchk.TabIndex = 80;
            this.onqradvertisementchk.Text = "Ads after QR screen";
            this.onqradvertisementchk.CheckedChanged += new System.EventHandler(this.onqradvertisementchk_CheckedChanged);
            // afterqradtimetxt
            this.afterqradtimetxt.Location = new System.Drawing.Point(210, 12);
            this.afterqradtimetxt.Name = "afterqradtimetxt";
            this.afterqradtimetxt.Size = new System.Drawing.Size(60, 20);
            this.afterqradtimetxt.TabIndex = 81;
            this.afterqradtimetxt.Text = "5";
            this.afterqradtimetxt.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.afterqradtimetxt_KeyPress);
            // label20
            this.label20.AutoSize = true;
            this.label20.Location = new System.Drawing.Point(276, 15);
            this.label20.Name = "label20";
            this.label20.TabIndex = 82;
            this.label20.Text = "sec";
            // onpendingadvertisementchk
            this.onpendingadvertisementchk.Location = new System.Drawing.Point(12, 40);
            this.onpendingadvertisementchk.Name = "onpendingadvertisementchk";
            this.onpendingadvertisementchk.Size = new System.Drawing.Size(190, 24);
            this.onpendingadvertisementchk.TabIndex = 83;
            this.onpendingadvertisementchk.Text = "Ads after Pending screen";
            // afterpendingadtimetxt
            this.afterpendingadtimetxt.Location = new System.Drawing.Point(210, 40);
            this.afterpendingadtimetxt.Name = "afterpendingadtimetxt";
            this.afterpendingadtimetxt.Size = new System.Drawing.Size(60, 20);
            this.afterpendingadtimetxt.TabIndex = 84;
            this.afterpendingadtimetxt.Text = "5";
            this.afterpendingadtimetxt.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.afterpendingadtimetxt_KeyPress);
            // label21
            this.label21.AutoSize = true;
            this.label21.Location = new System.Drawing.Point(276, 43);
            this.label21.Name = "label21";
            this.label21.TabIndex = 85;
            this.label21.Text = "sec";
            // onsuccessadvertisementchk
            this.onsuccessadvertisementchk.Location = new System.Drawing.Point(12, 68);
            this.onsuccessadvertisementchk.Name = "onsuccessadvertisementchk";
            this.onsuccessadvertisementchk.Size = new System.Drawing.Size(190, 24);
            this.onsuccessadvertisementchk.TabIndex = 86;
            this.onsuccessadvertisementchk.Text = "Ads after Success screen";
            // aftersuccessadtimetxt
            this.aftersuccessadtimetxt.Location = new System.Drawing.Point(210, 68);
            this.aftersuccessadtimetxt.Name = "aftersuccessadtimetxt";
            this.aftersuccessadtimetxt.Size = new System.Drawing.Size(60, 20);
            this.aftersuccessadtimetxt.TabIndex = 87;
            this.aftersuccessadtimetxt.Text = "5";
            this.aftersuccessadtimetxt.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.aftersuccessadtimetxt_KeyPress);
            // label22
            this.label22.AutoSize = true;
            this.label22.Location = new System.Drawing.Point(276, 71);
            this.label22.Name = "label22";
            this.label22.TabIndex = 88;
            this.label22.Text = "sec";
            // onfailadvertisementchk
            this.onfailadvertisementchk.Location = new System.Drawing.Point(12, 96);
            this.onfailadvertisementchk.Name = "onfailadvertisementchk";
            this.onfailadvertisementchk.Size = new System.Drawing.Size(190, 24);
            this.onfailadvertisementchk.TabIndex = 89;
            this.onfailadvertisementchk.Text = "Ads after Fail screen";
            // afterfailadtimetxt
            this.afterfailadtimetxt.Location = new System.Drawing.Point(210, 96);
            this.afterfailadtimetxt.Name = "afterfailadtimetxt";
            this.afterfailadtimetxt.Size = new System.Drawing.Size(60, 20);
            this.afterfailadtimetxt.TabIndex = 90;
            this.afterfailadtimetxt.Text = "5";
            this.afterfailadtimetxt.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.afterfailadtimetxt_KeyPress);
            // label23
            this.label23.AutoSize = true;
            this.label23.Location = new System.Drawing.Point(276, 99);
            this.label23.Name = "label23";
            this.label23.TabIndex = 91;
            this.label23.Text = "sec";
            // oncanceladvertisementchk
            this.oncanceladvertisementchk.Location = new System.Drawing.Point(12, 124);
            this.oncanceladvertisementchk.Name = "oncanceladvertisementchk";
            this.oncanceladvertisementchk.Size = new System.Drawing.Size(190, 24);
            this.oncanceladvertisementchk.TabIndex = 92;
            this.oncanceladvertisementchk.Text = "Ads after Cancel screen";
            // aftercanceladtimetxt
            this.aftercanceladtimetxt.Location = new System.Drawing.Point(210, 124);
            this.aftercanceladtimetxt.Name = "aftercanceladtimetxt";
            this.aftercanceladtimetxt.Size = new System.Drawing.Size(60, 20);
            this.aftercanceladtimetxt.TabIndex = 93;
            this.aftercanceladtimetxt.Text = "5";
            this.aftercanceladtimetxt.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.aftercanceladtimetxt_KeyPress);
            // label24
            this.label24.AutoSize = true;
            this.label24.Location = new System.Drawing.Point(276, 127);
            this.label24.Name = "label24";
            this.label24.TabIndex = 94;
            this.label24.Text = "sec";
            // onwelcomeadvertisementchk
            this.onwelcomeadvertisementchk.Location = new System.Drawing.Point(12, 152);
            this.onwelcomeadvertisementchk.Name = "onwelcomeadvertisementchk";
            this.onwelcomeadvertisementchk.Size = new System.Drawing.Size(190, 24);
            this.onwelcomeadvertisementchk.TabIndex = 95;
            this.onwelcomeadvertisementchk.Text = "Ads after Welcome screen";
            // afterwelcomeadtimetxt
            this.afterwelcomeadtimetxt.Location = new System.Drawing.Point(210, 152);
            this.afterwelcomeadtimetxt.Name = "afterwelcomeadtimetxt";
            this.afterwelcomeadtimetxt.Size = new System.Drawing.Size(60, 20);
            this.afterwelcomeadtimetxt.TabIndex = 96;
            this.afterwelcomeadtimetxt.Text = "5";
            this.afterwelcomeadtimetxt.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.afterwelcomeadtimetxt_KeyPress);
            // label25
            this.label25.AutoSize = true;
            this.label25.Location = new System.Drawing.Point(276, 155);
            this.label25.Name = "label25";
            this.label25.TabIndex = 97;
            this.label25.Text = "sec";
            // label26
            this.label26.AutoSize = true;
            this.label26.Location = new System.Drawing.Point(12, 187);
            this.label26.Name = "label26";
            this.label26.TabIndex = 98;
            this.label26.Text = "Time between images";
            // betweenimagetimetxt
            this.betweenimagetimetxt.Location = new System.Drawing.Point(210, 184);
            this.betweenimagetimetxt.Name = "betweenimagetimetxt";
            this.betweenimagetimetxt.Size = new System.Drawing.Size(60, 20);
            this.betweenimagetimetxt.TabIndex = 99;
            this.betweenimagetimetxt.Text = "5";
            this.betweenimagetimetxt.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.betweenimagetimetxt_KeyPress);
            // label27
            this.label27.AutoSize = true;
            this.label27.Location = new System.Drawing.Point(276, 187);
            this.label27.Name = "label27";
            this.label27.TabIndex = 100;
            this.label27.Text = "sec";
            // label28
            this.label28.AutoSize = true;
            this.label28.Location = new System.Drawing.Point(12, 225);
            this.label28.Name = "label28";
            this.label28.TabIndex = 101;
            this.label28.Text = "Serial type (1 or 2)";
            // serialtypetxt
            this.serialtypetxt.Location = new System.Drawing.Point(210, 222);
            this.serialtypetxt.Name = "serialtypetxt";
            this.serialtypetxt.Size = new System.Drawing.Size(60, 20);
            this.serialtypetxt.TabIndex = 102;
            this.serialtypetxt.Text = "2";
            this.serialtypetxt.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.serialtypetxt_KeyPress);
            this.serialtypetxt.TextChanged += new System.EventHandler(this.serialtypetxt_TextChanged);
            // label29
            this.label29.AutoSize = true;
            this.label29.Location = new System.Drawing.Point(12, 253);
            this.label29.Name = "label29";
            this.label29.TabIndex = 103;
            this.label29.Text = "Audio driver";
            // audiodrivercombo
            this.audiodrivercombo.Location = new System.Drawing.Point(210, 250);
            this.audiodrivercombo.Name = "audiodrivercombo";
            this.audiodrivercombo.Size = new System.Drawing.Size(150, 21);
            this.audiodrivercombo.TabIndex = 104;
            this.audiodrivercombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.audiodrivercombo.Items.AddRange(new object[] {
            "auto",
            "wmp",
            "naudio",
            "directshow"});
            // amazoncallbacklogchk
            this.amazoncallbacklogchk.Location = new System.Drawing.Point(12, 278);
            this.amazoncallbacklogchk.Name = "amazoncallbacklogchk";
            this.amazoncallbacklogchk.Size = new System.Drawing.Size(182, 24);
            this.amazoncallbacklogchk.TabIndex = 105;
            this.amazoncallbacklogchk.Text = "Amazon callback log";
            // toolStrip1
            this.toolStrip1.Location = new System.Drawing.Point(390, 12);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(392, 25);
            this.toolStrip1.TabIndex = 106;
            this.toolStrip1.Dock = System.Windows.Forms.DockStyle.None;
            this.toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.addtoolstripbtn,
            this.removetoolstripbtn,
            this.removealltoolstripbtn,
            this.removenotexisttoolstripbtn});
            // addtoolstripbtn
            this.addtoolstripbtn.Name = "addtoolstripbtn";
            this.addtoolstripbtn.Text = "Add";
            this.addtoolstripbtn.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.addtoolstripbtn.Click += new System.EventHandler(this.addtoolstripbtn_Click);
            // removetoolstripbtn
            this.removetoolstripbtn.Name = "removetoolstripbtn";
            this.removetoolstripbtn.Text = "Remove";
            this.removetoolstripbtn.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.removetoolstripbtn.Click += new System.EventHandler(this.removetoolstripbtn_Click);
            // removealltoolstripbtn
            this.removealltoolstripbtn.Name = "removealltoolstripbtn";
            this.removealltoolstripbtn.Text = "Remove all";
            this.removealltoolstripbtn.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.removealltoolstripbtn.Click += new System.EventHandler(this.removealltoolstripbtn_Click);
            // removenotexisttoolstripbtn
            this.removenotexisttoolstripbtn.Name = "removenotexisttoolstripbtn";
            this.removenotexisttoolstripbtn.Text = "Remove missing";
            this.removenotexisttoolstripbtn.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.removenotexisttoolstripbtn.Click += new System.EventHandler(this.removenotexisttoolstripbtn_Click);
            // advertisementlist
            this.advertisementlist.Location = new System.Drawing.Point(390, 42);
            this.advertisementlist.Name = "advertisementlist";
            this.advertisementlist.Size = new System.Drawing.Size(392, 520);
            this.advertisementlist.TabIndex = 107;
            this.advertisementlist.HorizontalScrollbar = true;
            this.advertisementlist.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            // label30
            this.label30.AutoSize = true;
            this.label30.Location = new System.Drawing.Point(12, 15);
            this.label30.Name = "label30";
            this.label30.TabIndex = 108;
            this.label30.Text = "Server";
            // tmsservertxt
            this.tmsservertxt.Location = new System.Drawing.Point(130, 12);
            this.tmsservertxt.Name = "tmsservertxt";
            this.tmsservertxt.Size = new System.Drawing.Size(400, 20);
            this.tmsservertxt.TabIndex = 109;
            // label31
            this.label31.AutoSize = true;
            this.label31.Location = new System.Drawing.Point(12, 43);
            this.label31.Name = "label31";
            this.label31.TabIndex = 110;
            this.label31.Text = "Merchant name";
            // tmsmerchantnametxt
            this.tmsmerchantnametxt.Location = new System.Drawing.Point(130, 40);
            this.tmsmerchantnametxt.Name = "tmsmerchantnametxt";
            this.tmsmerchantnametxt.Size = new System.Drawing.Size(400, 20);
            this.tmsmerchantnametxt.TabIndex = 111;
            // label32
            this.label32.AutoSize = true;
            this.label32.Location = new System.Drawing.Point(12, 71);
            this.label32.Name = "label32";
            this.label32.TabIndex = 112;
            this.label32.Text = "API key";
            // tmsapikeytxt
            this.tmsapikeytxt.Location = new System.Drawing.Point(130, 68);
            this.tmsapikeytxt.Name = "tmsapikeytxt";
            this.tmsapikeytxt.Size = new System.Drawing.Size(400, 20);
            this.tmsapikeytxt.TabIndex = 113;
            // label33
            this.label33.AutoSize = true;
            this.label33.Location = new System.Drawing.Point(12, 99);
            this.label33.Name = "label33";
            this.label33.TabIndex = 114;
            this.label33.Text = "POS name";
            // tmsposnametxt
            this.tmsposnametxt.Location = new System.Drawing.Point(130, 96);
            this.tmsposnametxt.Name = "tmsposnametxt";
            this.tmsposnametxt.Size = new System.Drawing.Size(400, 20);
            this.tmsposnametxt.TabIndex = 115;
            // tmsautostartchk
            this.tmsautostartchk.Location = new System.Drawing.Point(130, 122);
            this.tmsautostartchk.Name = "tmsautostartchk";
            this.tmsautostartchk.Size = new System.Drawing.Size(182, 24);
            this.tmsautostartchk.TabIndex = 116;
            this.tmsautostartchk.Text = "Start automatically";
            // tmsstartbtn
            this.tmsstartbtn.Location = new System.Drawing.Point(130, 152);
            this.tmsstartbtn.Name = "tmsstartbtn";
            this.tmsstartbtn.Size = new System.Drawing.Size(80, 27);
            this.tmsstartbtn.TabIndex = 117;
            this.tmsstartbtn.Text = "Start";
            this.tmsstartbtn.Click += new System.EventHandler(this.tmsstartbtn_Click);
            // tmsstopbtn
            this.tmsstopbtn.Location = new System.Drawing.Point(220, 152);
            this.tmsstopbtn.Name = "tmsstopbtn";
            this.tmsstopbtn.Size = new System.Drawing.Size(80, 27);
            this.tmsstopbtn.TabIndex = 118;
            this.tmsstopbtn.Text = "Stop";
            this.tmsstopbtn.Click += new System.EventHandler(this.tmsstopbtn_Click);
            // tmsstatuspicturebox
            this.tmsstatuspicturebox.Location = new System.Drawing.Point(310, 153);
            this.tmsstatuspicturebox.Name = "tmsstatuspicturebox";
            this.tmsstatuspicturebox.Size = new System.Drawing.Size(24, 24);
            this.tmsstatuspicturebox.TabIndex = 119;
            this.tmsstatuspicturebox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.tmsstatuspicturebox.TabStop = false;
            // tmsstatuslbl
            this.tmsstatuslbl.AutoSize = true;
            this.tmsstatuslbl.Location = new System.Drawing.Point(340, 157);
            this.tmsstatuslbl.Name = "tmsstatuslbl";
            this.tmsstatuslbl.TabIndex = 120;
            this.tmsstatuslbl.Text = "";
            // tmsstoprefreshchk
            this.tmsstoprefreshchk.Location = new System.Drawing.Point(12, 190);
            this.tmsstoprefreshchk.Name = "tmsstoprefreshchk";
            this.tmsstoprefreshchk.Size = new System.Drawing.Size(158, 24);
            this.tmsstoprefreshchk.TabIndex = 121;
            this.tmsstoprefreshchk.Text = "Stop log refresh";
            this.tmsstoprefreshchk.CheckedChanged += new System.EventHandler(this.tmsstoprefreshchk_CheckedChanged);
            // tmsclearlogbtn
            this.tmsclearlogbtn.Location = new System.Drawing.Point(170, 188);
            this.tmsclearlogbtn.Name = "tmsclearlogbtn";
            this.tmsclearlogbtn.Size = new System.Drawing.Size(90, 27);
            this.tmsclearlogbtn.TabIndex = 122;
            this.tmsclearlogbtn.Text = "Clear log";
            this.tmsclearlogbtn.Click += new System.EventHandler(this.tmsclearlogbtn_Click);
            // tmslogtxt
            this.tmslogtxt.Location = new System.Drawing.Point(12, 222);
            this.tmslogtxt.Name = "tmslogtxt";
            this.tmslogtxt.Size = new System.Drawing.Size(770, 340);
            this.tmslogtxt.TabIndex = 123;
            this.tmslogtxt.Multiline = true;
            this.tmslogtxt.ReadOnly = true;
            this.tmslogtxt.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            // voiceqrchk
            this.voiceqrchk.Location = new System.Drawing.Point(12, 12);
            this.voiceqrchk.Name = "voiceqrchk";
            this.voiceqrchk.Size = new System.Drawing.Size(140, 24);
            this.voiceqrchk.TabIndex = 124;
            this.voiceqrchk.Text = "Speak on QR";
            // voiceqrgrammertxt
            this.voiceqrgrammertxt.Location = new System.Drawing.Point(160, 12);
            this.voiceqrgrammertxt.Name = "voiceqrgrammertxt";
            this.voiceqrgrammertxt.Size = new System.Drawing.Size(620, 20);
            this.voiceqrgrammertxt.TabIndex = 125;
            // voicesuccesschk
            this.voicesuccesschk.Location = new System.Drawing.Point(12, 40);
            this.voicesuccesschk.Name = "voicesuccesschk";
            this.voicesuccesschk.Size = new System.Drawing.Size(140, 24);
            this.voicesuccesschk.TabIndex = 126;
            this.voicesuccesschk.Text = "Speak on Success";
            // voicesuccessgrammertxt
            this.voicesuccessgrammertxt.Location = new System.Drawing.Point(160, 40);
            this.voicesuccessgrammertxt.Name = "voicesuccessgrammertxt";
            this.voicesuccessgrammertxt.Size = new System.Drawing.Size(620, 20);
            this.voicesuccessgrammertxt.TabIndex = 127;
            // voicefailchk
            this.voicefailchk.Location = new System.Drawing.Point(12, 68);
            this.voicefailchk.Name = "voicefailchk";
            this.voicefailchk.Size = new System.Drawing.Size(140, 24);
            this.voicefailchk.TabIndex = 128;
            this.voicefailchk.Text = "Speak on Fail";
            // voicefailgrammertxt
            this.voicefailgrammertxt.Location = new System.Drawing.Point(160, 68);
            this.voicefailgrammertxt.Name = "voicefailgrammertxt";
            this.voicefailgrammertxt.Size = new System.Drawing.Size(620, 20);
            this.voicefailgrammertxt.TabIndex = 129;
            // voicependingchk
            this.voicependingchk.Location = new System.Drawing.Point(12, 96);
            this.voicependingchk.Name = "voicependingchk";
            this.voicependingchk.Size = new System.Drawing.Size(140, 24);
            this.voicependingchk.TabIndex = 130;
            this.voicependingchk.Text = "Speak on Pending";
            // voicependinggrammertxt
            this.voicependinggrammertxt.Location = new System.Drawing.Point(160, 96);
            this.voicependinggrammertxt.Name = "voicependinggrammertxt";
            this.voicependinggrammertxt.Size = new System.Drawing.Size(620, 20);
            this.voicependinggrammertxt.TabIndex = 131;
            // voicewelcomechk
            this.voicewelcomechk.Location = new System.Drawing.Point(12, 124);
            this.voicewelcomechk.Name = "voicewelcomechk";
            this.voicewelcomechk.Size = new System.Drawing.Size(140, 24);
            this.voicewelcomechk.TabIndex = 132;
            this.voicewelcomechk.Text = "Speak on Welcome";
            // voicewelcomegrammertxt
            this.voicewelcomegrammertxt.Location = new System.Drawing.Point(160, 124);
            this.voicewelcomegrammertxt.Name = "voicewelcomegrammertxt";
            this.voicewelcomegrammertxt.Size = new System.Drawing.Size(620, 20);
            this.voicewelcomegrammertxt.TabIndex = 133;
            // voicecancelchk
            this.voicecancelchk.Location = new System.Drawing.Point(12, 152);
            this.voicecancelchk.Name = "voicecancelchk";
            this.voicecancelchk.Size = new System.Drawing.Size(140, 24);
            this.voicecancelchk.TabIndex = 134;
            this.voicecancelchk.Text = "Speak on Cancel";
            // voicecancelgrammertxt
            this.voicecancelgrammertxt.Location = new System.Drawing.Point(160, 152);
            this.voicecancelgrammertxt.Name = "voicecancelgrammertxt";
            this.voicecancelgrammertxt.Size = new System.Drawing.Size(620, 20);
            this.voicecancelgrammertxt.TabIndex = 135;
            // label34
            this.label34.AutoSize = true;
            this.label34.Location = new System.Drawing.Point(12, 189);
            this.label34.Name = "label34";
            this.label34.TabIndex = 136;
            this.label34.Text = "Rate (-10 to 10)";
            // voiceratetxt
            this.voiceratetxt.Location = new System.Drawing.Point(160, 186);
            this.voiceratetxt.Name = "voiceratetxt";
            this.voiceratetxt.Size = new System.Drawing.Size(60, 20);
            this.voiceratetxt.TabIndex = 137;
            this.voiceratetxt.Text = "0";
            this.voiceratetxt.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.voiceratetxt_KeyPress);
            this.voiceratetxt.TextChanged += new System.EventHandler(this.voiceratetxt_TextChanged);
            // label35
            this.label35.AutoSize = true;
            this.label35.Location = new System.Drawing.Point(240, 189);
            this.label35.Name = "label35";
            this.label35.TabIndex = 138;
            this.label35.Text = "Volume (0 to 100)";
            // voicevolumetxt
            this.voicevolumetxt.Location = new System.Drawing.Point(390, 186);
            this.voicevolumetxt.Name = "voicevolumetxt";
            this.voicevolumetxt.Size = new System.Drawing.Size(60, 20);
            this.voicevolumetxt.TabIndex = 139;
            this.voicevolumetxt.Text = "50";
            this.voicevolumetxt.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.voicevolumetxt_KeyPress);
            this.voicevolumetxt.TextChanged += new System.EventHandler(this.voicevolumetxt_TextChanged);
            // label36
            this.label36.AutoSize = true;
            this.label36.Location = new System.Drawing.Point(12, 217);
            this.label36.Name = "label36";
            this.label36.TabIndex = 140;
            this.label36.Text = "Gender";
            // voicegendercombo
            this.voicegendercombo.Location = new System.Drawing.Point(160, 214);
            this.voicegendercombo.Name = "voicegendercombo";
            this.voicegendercombo.Size = new System.Drawing.Size(150, 21);
            this.voicegendercombo.TabIndex = 141;
            this.voicegendercombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            // label37
            this.label37.AutoSize = true;
            this.label37.Location = new System.Drawing.Point(330, 217);
            this.label37.Name = "label37";
            this.label37.TabIndex = 142;
            this.label37.Text = "Age";
            // voiceagecombo
            this.voiceagecombo.Location = new System.Drawing.Point(390, 214);
            this.voiceagecombo.Name = "voiceagecombo";
            this.voiceagecombo.Size = new System.Drawing.Size(150, 21);
            this.voiceagecombo.TabIndex = 143;
            this.voiceagecombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            // voicetestbtn
            this.voicetestbtn.Location = new System.Drawing.Point(160, 246);
            this.voicetestbtn.Name = "voicetestbtn";
            this.voicetestbtn.Size = new System.Drawing.Size(120, 27);
            this.voicetestbtn.TabIndex = 144;
            this.voicetestbtn.Text = "Test voice";
            this.voicetestbtn.Click += new System.EventHandler(this.voicetestbtn_Click);
            // dqrqrchk
            this.dqrqrchk.Location = new System.Drawing.Point(12, 12);
            this.dqrqrchk.Name = "dqrqrchk";
            this.dqrqrchk.Size = new System.Drawing.Size(120, 24);
            this.dqrqrchk.TabIndex = 145;
            this.dqrqrchk.Text = "D-QR QR";
            // dqrsuccesschk
            this.dqrsuccesschk.Location = new System.Drawing.Point(137, 12);
            this.dqrsuccesschk.Name = "dqrsuccesschk";
            this.dqrsuccesschk.Size = new System.Drawing.Size(120, 24);
            this.dqrsuccesschk.TabIndex = 146;
            this.dqrsuccesschk.Text = "D-QR Success";
            // dqrfailchk
            this.dqrfailchk.Location = new System.Drawing.Point(262, 12);
            this.dqrfailchk.Name = "dqrfailchk";
            this.dqrfailchk.Size = new System.Drawing.Size(120, 24);
            this.dqrfailchk.TabIndex = 147;
            this.dqrfailchk.Text = "D-QR Fail";
            // dqrpendingchk
            this.dqrpendingchk.Location = new System.Drawing.Point(387, 12);
            this.dqrpendingchk.Name = "dqrpendingchk";
            this.dqrpendingchk.Size = new System.Drawing.Size(120, 24);
            this.dqrpendingchk.TabIndex = 148;
            this.dqrpendingchk.Text = "D-QR Pending";
            // dqrwelcomechk
            this.dqrwelcomechk.Location = new System.Drawing.Point(512, 12);
            this.dqrwelcomechk.Name = "dqrwelcomechk";
            this.dqrwelcomechk.Size = new System.Drawing.Size(120, 24);
            this.dqrwelcomechk.TabIndex = 149;
            this.dqrwelcomechk.Text = "D-QR Welcome";
            // dqrcancelchk
            this.dqrcancelchk.Location = new System.Drawing.Point(637, 12);
            this.dqrcancelchk.Name = "dqrcancelchk";
            this.dqrcancelchk.Size = new System.Drawing.Size(120, 24);
            this.dqrcancelchk.TabIndex = 150;
            this.dqrcancelchk.Text = "D-QR Cancel";
            // dqrrefreshbtn
            this.dqrrefreshbtn.Location = new System.Drawing.Point(12, 42);
            this.dqrrefreshbtn.Name = "dqrrefreshbtn";
            this.dqrrefreshbtn.Size = new System.Drawing.Size(90, 27);
            this.dqrrefreshbtn.TabIndex = 151;
            this.dqrrefreshbtn.Text = "Refresh";
            this.dqrrefreshbtn.Click += new System.EventHandler(this.dqrrefreshbtn_Click);
            // dqrdgv
            this.dqrdgv.Location = new System.Drawing.Point(12, 76);
            this.dqrdgv.Name = "dqrdgv";
            this.dqrdgv.Size = new System.Drawing.Size(770, 486);
            this.dqrdgv.TabIndex = 152;
            this.dqrdgv.AllowUserToAddRows = false;
            this.dqrdgv.AllowUserToDeleteRows = false;
            this.dqrdgv.ReadOnly = true;
            this.dqrdgv.KeyDown += new System.Windows.Forms.KeyEventHandler(this.dqrdgv_KeyDown);
            // mp3sizelbl
            this.mp3sizelbl.AutoSize = true;
            this.mp3sizelbl.Location = new System.Drawing.Point(12, 15);
            this.mp3sizelbl.Name = "mp3sizelbl";
            this.mp3sizelbl.TabIndex = 153;
            this.mp3sizelbl.Text = "MP3 size (KB)";
            // mp3sizetxt
            this.mp3sizetxt.Location = new System.Drawing.Point(150, 12);
            this.mp3sizetxt.Name = "mp3sizetxt";
            this.mp3sizetxt.Size = new System.Drawing.Size(80, 20);
            this.mp3sizetxt.TabIndex = 154;
            this.mp3sizetxt.Text = "120";
            this.mp3sizetxt.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.mp3sizetxt_KeyPress);
            // texttomp3chk
            this.texttomp3chk.Location = new System.Drawing.Point(12, 42);
            this.texttomp3chk.Name = "texttomp3chk";
            this.texttomp3chk.Size = new System.Drawing.Size(238, 24);
            this.texttomp3chk.TabIndex = 155;
            this.texttomp3chk.Text = "Make speech MP3 on this PC";
            // texttomp3apichk
            this.texttomp3apichk.Location = new System.Drawing.Point(12, 70);
            this.texttomp3apichk.Name = "texttomp3apichk";
            this.texttomp3apichk.Size = new System.Drawing.Size(286, 24);
            this.texttomp3apichk.TabIndex = 156;
            this.texttomp3apichk.Text = "Make speech MP3 with the web API";
            // textasmp3chk
            this.textasmp3chk.Location = new System.Drawing.Point(12, 98);
            this.textasmp3chk.Name = "textasmp3chk";
            this.textasmp3chk.Size = new System.Drawing.Size(270, 24);
            this.textasmp3chk.TabIndex = 157;
            this.textasmp3chk.Text = "Display makes speech from text";
            // savemp3chk
            this.savemp3chk.Location = new System.Drawing.Point(12, 126);
            this.savemp3chk.Name = "savemp3chk";
            this.savemp3chk.Size = new System.Drawing.Size(142, 24);
            this.savemp3chk.TabIndex = 158;
            this.savemp3chk.Text = "Save MP3 files";
            // langlbl
            this.langlbl.AutoSize = true;
            this.langlbl.Location = new System.Drawing.Point(12, 160);
            this.langlbl.Name = "langlbl";
            this.langlbl.TabIndex = 159;
            this.langlbl.Text = "Language";
            // langcmb
            this.langcmb.Location = new System.Drawing.Point(150, 157);
            this.langcmb.Name = "langcmb";
            this.langcmb.Size = new System.Drawing.Size(150, 21);
            this.langcmb.TabIndex = 160;
            this.langcmb.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            // registerlinklbl
            this.registerlinklbl.AutoSize = true;
            this.registerlinklbl.Location = new System.Drawing.Point(12, 620);
            this.registerlinklbl.Name = "registerlinklbl";
            this.registerlinklbl.TabIndex = 161;
            this.registerlinklbl.Text = "Register";
            this.registerlinklbl.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.registerlinklbl_LinkClicked);
            // versionlbl
            this.versionlbl.AutoSize = true;
            this.versionlbl.Location = new System.Drawing.Point(120, 620);
            this.versionlbl.Name = "versionlbl";
            this.versionlbl.TabIndex = 162;
            this.versionlbl.Text = "";
            // savebtn
            this.savebtn.Location = new System.Drawing.Point(522, 614);
            this.savebtn.Name = "savebtn";
            this.savebtn.Size = new System.Drawing.Size(90, 28);
            this.savebtn.TabIndex = 163;
            this.savebtn.Text = "Save";
            this.savebtn.Click += new System.EventHandler(this.savebtn_Click);
            // closebtn
            this.closebtn.Location = new System.Drawing.Point(617, 614);
            this.closebtn.Name = "closebtn";
            this.closebtn.Size = new System.Drawing.Size(90, 28);
            this.closebtn.TabIndex = 164;
            this.closebtn.Text = "Close";
            this.closebtn.Click += new System.EventHandler(this.closebtn_Click);
            // exitbtn
            this.exitbtn.Location = new System.Drawing.Point(712, 614);
            this.exitbtn.Name = "exitbtn";
            this.exitbtn.Size = new System.Drawing.Size(100, 28);
            this.exitbtn.TabIndex = 165;
            this.exitbtn.Text = "Exit app";
            this.exitbtn.Click += new System.EventHandler(this.exitbtn_Click);
            // serialchecktimer
            this.serialchecktimer.Interval = 1000;
            this.serialchecktimer.Tick += new System.EventHandler(this.serialchecktimer_Tick);
            // tmsstatustimer
            this.tmsstatustimer.Interval = 1000;
            this.tmsstatustimer.Tick += new System.EventHandler(this.tmsstatustimer_Tick);
            // tmslogtimer
            this.tmslogtimer.Interval = 1000;
            this.tmslogtimer.Tick += new System.EventHandler(this.tmslogtimer_Tick);
            // waitlbl
            this.waitlbl.AutoSize = true;
            this.waitlbl.Location = new System.Drawing.Point(20, 22);
            this.waitlbl.Name = "waitlbl";
            this.waitlbl.Text = "Loading settings, please wait...";
            // waitForm
            this.waitForm.ClientSize = new System.Drawing.Size(260, 60);
            this.waitForm.Controls.Add(this.waitlbl);
            this.waitForm.ControlBox = false;
            this.waitForm.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.waitForm.Name = "waitForm";
            this.waitForm.ShowInTaskbar = false;
            this.waitForm.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.waitForm.Text = "QR Display";
            // Form1
            this.ClientSize = new System.Drawing.Size(820, 652);
            this.Controls.Add(this.tabControl1);
            this.Controls.Add(this.registerlinklbl);
            this.Controls.Add(this.versionlbl);
            this.Controls.Add(this.savebtn);
            this.Controls.Add(this.closebtn);
            this.Controls.Add(this.exitbtn);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "Form1";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "QrDisplay";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form1_FormClosing);
            this.Load += new System.EventHandler(this.Form1_Load);
            this.tabControl1.ResumeLayout(false);
            this.tabControl1.PerformLayout();
            this.settingtabpage.ResumeLayout(false);
            this.settingtabpage.PerformLayout();
            this.generaltabpage.ResumeLayout(false);
            this.generaltabpage.PerformLayout();
            this.applicationtabpage.ResumeLayout(false);
            this.applicationtabpage.PerformLayout();
            this.advertisementtabpage.ResumeLayout(false);
            this.advertisementtabpage.PerformLayout();
            this.tmstabpage.ResumeLayout(false);
            this.tmstabpage.PerformLayout();
            this.voicetabpage.ResumeLayout(false);
            this.voicetabpage.PerformLayout();
            this.dqrtabpage.ResumeLayout(false);
            this.dqrtabpage.PerformLayout();
            this.audiotabpage.ResumeLayout(false);
            this.audiotabpage.PerformLayout();
            this.commongrp.ResumeLayout(false);
            this.commongrp.PerformLayout();
            this.comgrp.ResumeLayout(false);
            this.comgrp.PerformLayout();
            this.apigrp.ResumeLayout(false);
            this.apigrp.PerformLayout();
            this.mqttgrp.ResumeLayout(false);
            this.mqttgrp.PerformLayout();
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dqrdgv)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tmsstatuspicturebox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Fills the ad list from the ad-list file that the start reads (GlobalStatic.ReadFile).
        /// </summary>
        internal void AdLoad()
        {
            try
            {
                advertisementlist.Items.Clear();
                if (File.Exists(Application.StartupPath + @"\txtAd.txt"))
                {
                    advertisementlist.Items.AddRange(File.ReadAllLines(Application.StartupPath + @"\txtAd.txt"));
                }
            }
            catch { }
        }

        /// <summary>
        /// Shows the D-QR rows that the TMS D-QR push stores (Database.InsertDQRTbl).
        /// </summary>
        internal void DQRLoad()
        {
            try
            {
                dqrdgv.DataSource = Database.Select("SELECT * FROM dqrtbl");
            }
            catch { }
        }

        [System.Runtime.InteropServices.DllImport("user32.dll")]
        static extern bool SetForegroundWindow(IntPtr hWnd);

        [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "FindWindow", SetLastError = true)]
        static extern IntPtr FindWindowByCaption(IntPtr zeroOnly, string lpWindowName);

        void closebtn_Click(object sender, EventArgs e)
        {
            this.Close();
        }
        void displaysetcmb_SelectedIndexChanged(object sender, EventArgs e)
        {
            mp3sizetxt.Visible = false;
            mp3sizelbl.Visible = false;
            texttomp3apichk.Visible = false;
            texttomp3chk.Visible = false;
            savemp3chk.Visible = false;
            textasmp3chk.Visible = false;
            langcmb.Visible = false;
            langlbl.Visible = false;
            ignoresizelbl.Visible = false;

            setcolorbtn.Visible = false;
            colorbtn.Visible = false;
            colorrlbl.Visible = false;
            volumecontrolbtn.Visible = false;
            colorrtxt.Visible = false;
            colorglbl.Visible = false;
            colorgtxt.Visible = false;
            colorblbl.Visible = false;
            portraitchk.Visible = false;
            playaudiochk.Visible = false;
            colorbtxt.Visible = false;
            compressimagelbl.Visible = false;
            compressimagetxt.Visible = false;
            if (displaysetcmb.Text.ToString().Trim().ToLower() == GlobalStatic.displayType_Generic_320_X_480_Pixels_Display.ToString().Trim().ToLower()
                || displaysetcmb.Text.ToString().Trim().ToLower() == GlobalStatic.displayType_Generic_240_X_320_Pixels_Display.ToString().Trim().ToLower()
                || displaysetcmb.Text.ToString().Trim().ToLower() == GlobalStatic.displayType_Generic_320_X_480_Pixels_Display_With_Audio.ToString().Trim().ToLower()
                || displaysetcmb.Text.ToString().Trim().ToLower() == GlobalStatic.displayType_3_5_Inch_USB_Display.ToString().Trim().ToLower()
                )
            {
                commongrp.Visible = true;
                comgrp.Visible = true;
                apigrp.Visible = false;
                mqttgrp.Visible = false;

                comgrp.Location = new Point(8, 297);
                comgrp.Size = new Size(668, 264);
                comporttestbtn.Location = new Point(92, 163);

                chunkdelaylbl.Visible = false;
                portraitchk.Visible = false;
                playaudiochk.Visible = false;
                volumecontrolbtn.Visible = false;
                chunklbl.Visible = false;
                chunktxt.Visible = false;
                chunkdelaytxt.Visible = false;
                mslbl.Visible = false;
            }
            else if (displaysetcmb.Text.ToString().Trim().ToLower() == GlobalStatic.displayType_7_0_Inch_USB_Display.ToString().Trim().ToLower())
            {

                mp3sizetxt.Visible = true;
                mp3sizelbl.Visible = true;
                texttomp3apichk.Visible = true;
                texttomp3chk.Visible = true;
                savemp3chk.Visible = true;
                textasmp3chk.Visible = true;
                langcmb.Visible = false;
                langlbl.Visible = false;

                playaudiochk.Visible = true;
                volumecontrolbtn.Visible = true;
                commongrp.Visible = true;
                comgrp.Visible = true;
                apigrp.Visible = false;
                mqttgrp.Visible = false;

                comgrp.Location = new Point(8, 297);
                comgrp.Size = new Size(668, 264);
                comporttestbtn.Location = new Point(92, 163);

                chunkdelaylbl.Visible = false;
                portraitchk.Visible = false;
                chunklbl.Visible = false;
                chunktxt.Visible = false;
                chunkdelaytxt.Visible = false;
                mslbl.Visible = false;
            }
            else if (displaysetcmb.Text.ToString().Trim().ToLower() == GlobalStatic.displayType_3_5_Inch_USB_JPEG_Image_Display.ToString().Trim().ToLower())
            {

                mp3sizetxt.Visible = true;
                mp3sizelbl.Visible = true;
                texttomp3apichk.Visible = true;
                texttomp3chk.Visible = true;
                savemp3chk.Visible = true;
                textasmp3chk.Visible = true;
                langcmb.Visible = false;
                langlbl.Visible = false;
                ignoresizelbl.Visible = true;
                compressimagelbl.Visible = true;
                compressimagetxt.Visible = true;
                playaudiochk.Visible = true;
                volumecontrolbtn.Visible = true;
                commongrp.Visible = true;
                comgrp.Visible = true;
                apigrp.Visible = false;
                mqttgrp.Visible = false;

                comgrp.Location = new Point(8, 297);
                comgrp.Size = new Size(668, 264);
                comporttestbtn.Location = new Point(92, 191);

                chunkdelaylbl.Visible = true;
                portraitchk.Visible = false;
                chunklbl.Visible = true;
                chunktxt.Visible = true;
                chunkdelaytxt.Visible = true;
                mslbl.Visible = true;
            }
            else if (displaysetcmb.Text.ToString().Trim().ToLower() == GlobalStatic.displayType_3_5_Inch_WiFi_JPEG_Image_Display.ToString().Trim().ToLower())
            {

                mp3sizetxt.Visible = true;
                mp3sizelbl.Visible = true;
                texttomp3apichk.Visible = true;
                texttomp3chk.Visible = true;
                savemp3chk.Visible = true;
                textasmp3chk.Visible = true;
                langcmb.Visible = true;
                langlbl.Visible = true;
                ignoresizelbl.Visible = true;
                compressimagelbl.Visible = true;
                compressimagetxt.Visible = true;
                playaudiochk.Visible = true;
                volumecontrolbtn.Visible = true;
                commongrp.Visible = true;
                comgrp.Visible = false;
                apigrp.Visible = true;
                mqttgrp.Visible = false;

                apigrp.Location = new Point(8, 297);
                apigrp.Size = new Size(778, 118);
                apitestbtn.Location = new Point(73, 81);

                setcolorbtn.Visible = false;
                colorbtn.Visible = false;
                colorrlbl.Visible = false;
                portraitchk.Visible = false;
                colorrtxt.Visible = false;
                colorglbl.Visible = false;
                colorgtxt.Visible = false;
                colorblbl.Visible = false;
                colorbtxt.Visible = false;
            }
            else if (displaysetcmb.Text.ToString().Trim().ToLower() == GlobalStatic.displayType_7_0_Inch_USB_JPEG_Image_Display.ToString().Trim().ToLower())
            {

                mp3sizetxt.Visible = true;
                mp3sizelbl.Visible = true;
                texttomp3apichk.Visible = true;
                texttomp3chk.Visible = true;
                savemp3chk.Visible = true;
                textasmp3chk.Visible = true;
                langcmb.Visible = false;
                langlbl.Visible = false;
                ignoresizelbl.Visible = true;
                compressimagelbl.Visible = true;
                compressimagetxt.Visible = true;
                commongrp.Visible = true;
                comgrp.Visible = true;
                apigrp.Visible = false;
                mqttgrp.Visible = false;

                comgrp.Location = new Point(8, 297);
                comgrp.Size = new Size(668, 264);
                comporttestbtn.Location = new Point(92, 191);

                chunkdelaylbl.Visible = true;
                portraitchk.Visible = true;
                volumecontrolbtn.Visible = true;
                playaudiochk.Visible = true;
                chunklbl.Visible = true;
                ignoresizelbl.Visible = true;
                chunktxt.Visible = true;
                chunkdelaytxt.Visible = true;
                mslbl.Visible = true;

                setcolorbtn.Visible = true;
                colorbtn.Visible = true;
                colorrlbl.Visible = true;
                colorrtxt.Visible = true;
                colorglbl.Visible = true;
                colorgtxt.Visible = true;
                colorblbl.Visible = true;
                colorbtxt.Visible = true;
                compressimagelbl.Visible = true;
                compressimagetxt.Visible = true;
            }
            else if (displaysetcmb.Text.ToString().Trim().ToLower() == GlobalStatic.displayType_Android_API.ToString().Trim().ToLower() || displaysetcmb.Text.ToString().Trim().ToLower() == GlobalStatic.displayType_3_5_Inch_USB_Display_WIFI.ToString().Trim().ToLower())
            {

                commongrp.Visible = true;
                comgrp.Visible = false;
                apigrp.Visible = true;
                mqttgrp.Visible = false;

                apigrp.Location = new Point(8, 297);
                apigrp.Size = new Size(778, 118);
                apitestbtn.Location = new Point(73, 81);
                setcolorbtn.Visible = false;
                colorbtn.Visible = false;
                colorrlbl.Visible = false;
                ignoresizelbl.Visible = false;
                colorrtxt.Visible = false;
                colorglbl.Visible = false;
                colorgtxt.Visible = false;
                colorblbl.Visible = false;
                colorbtxt.Visible = false;
                compressimagelbl.Visible = false;
                compressimagetxt.Visible = false;
            }
            else if (displaysetcmb.Text.ToString().Trim().ToLower() == GlobalStatic.displayType_7_0_Inch_WiFi_JPEG_Image_Display.ToString().Trim().ToLower())
            {

                mp3sizetxt.Visible = true;
                mp3sizelbl.Visible = true;
                texttomp3apichk.Visible = true;
                texttomp3chk.Visible = true;
                savemp3chk.Visible = true;
                textasmp3chk.Visible = true;
                langcmb.Visible = true;
                langlbl.Visible = true;
                ignoresizelbl.Visible = true;
                compressimagelbl.Visible = true;
                compressimagetxt.Visible = true;
                commongrp.Visible = true;
                comgrp.Visible = false;
                apigrp.Visible = true;
                portraitchk.Visible = true;
                playaudiochk.Visible = true;
                volumecontrolbtn.Visible = true;
                mqttgrp.Visible = false;

                apigrp.Location = new Point(8, 297);
                apigrp.Size = new Size(778, 118);
                apitestbtn.Location = new Point(73, 81);
                setcolorbtn.Visible = true;
                colorbtn.Visible = true;
                ignoresizelbl.Visible = true;
                colorrlbl.Visible = true;
                colorrtxt.Visible = true;
                colorglbl.Visible = true;
                colorgtxt.Visible = true;
                colorblbl.Visible = true;
                colorbtxt.Visible = true;
                compressimagelbl.Visible = true;
                compressimagetxt.Visible = true;
            }
            else if (displaysetcmb.Text.ToString().Trim().ToLower() == GlobalStatic.displayType_3_5_Inch_USB_Display_MQTT.ToString().Trim().ToLower() || displaysetcmb.Text.ToString().Trim().ToLower() == GlobalStatic.displayType_Android_MQTT.ToString().Trim().ToLower())
            {
                commongrp.Visible = true;
                comgrp.Visible = false;
                apigrp.Visible = false;
                mqttgrp.Visible = true;

                mqttgrp.Location = new Point(8, 297);
                mqttgrp.Size = new Size(469, 179);

            }
            else
            {
                comgrp.Visible = false;
                apigrp.Visible = false;
                mqttgrp.Visible = false;
                commongrp.Visible = false;

            }
        }
        void startbtn_Click(object sender, EventArgs e)
        {
            try
            {
                
                GlobalStatic.myHttpListener.Start(true);
                if (MyHttpListener._listener != null)
                {
                    if (MyHttpListener._listener.IsListening)
                    {
                        startbtn.Enabled = false;
                        stopbtn.Enabled = true;
                    }
                    else
                    {
                        startbtn.Enabled = true;
                        stopbtn.Enabled = false;
                    }
                }
                else
                {

                    startbtn.Enabled = true;
                    stopbtn.Enabled = false;
                }

            }
            catch (Exception ex2)
            {
                MessageBox.Show(ex2.Message);
            }
        }
        void stopbtn_Click(object sender, EventArgs e)
        {
            try
            {

                GlobalStatic.myHttpListener.Stop(true);
                if (MyHttpListener._listener != null)
                {
                    if (MyHttpListener._listener.IsListening)
                    {
                        startbtn.Enabled = false;
                        stopbtn.Enabled = true;
                    }
                    else
                    {
                        startbtn.Enabled = true;
                        stopbtn.Enabled = false;
                    }
                }
                else
                {

                    startbtn.Enabled = true;
                    stopbtn.Enabled = false;
                }

            }
            catch (Exception ex2)
            {
                MessageBox.Show(ex2.Message);
            }
        }

        void apitestbtn_Click(object sender, System.EventArgs e)
        {
            try
            {
                if (displaysetcmb.Text.ToString().Trim().ToLower() == GlobalStatic.displayType_Android_API.ToString().Trim().ToLower() 
                    || displaysetcmb.Text.ToString().Trim().ToLower()==GlobalStatic.displayType_3_5_Inch_USB_Display_WIFI.ToString().Trim().ToLower())
                {
                    if (welcometxt.Text.ToString().Trim() != "")
                    {
                        if (apitxt.Text.ToString().Trim() != "")
                        {

                            string _url = apitxt.Text.ToString().Trim();
                            if (_url[_url.Length - 1] != '/')
                            {
                                _url = _url + '/';
                            }
                            if (_url.ToString().ToLower().Contains("https://"))
                            {
                                System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls
                                                                   | System.Net.SecurityProtocolType.Tls11
                                                                   | System.Net.SecurityProtocolType.Tls12;
                            }

                            string _uriquerystring = @"/api/v2/PoView/Update?peopleName=sample";

                            try
                            {

                                _uriquerystring = System.Text.RegularExpressions.Regex.Replace(_uriquerystring, @"(?<==)([0-9a-zA-Z$-_.+!*'(),%@:.])*", welcometxt.Text.ToString().Trim(), System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                            }
                            catch
                            {
                                _uriquerystring = System.Text.RegularExpressions.Regex.Replace(_uriquerystring, @"(?<==)([0-9a-zA-Z$-_.+!*'(),%@:.])*", "", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                            }
                            var client = new RestSharp.RestClient(_url + _uriquerystring);
                            client.Timeout = 30000;
                            var request = new RestSharp.RestRequest(RestSharp.Method.GET);
                            RestSharp.IRestResponse response = client.Execute(request);
                            string msg = response.Content;
                            try
                            {
                                msg = msg + System.Environment.NewLine;
                            }
                            catch
                            {
                            }
                            try
                            {
                                msg = msg + System.Environment.NewLine + response.ErrorMessage + "\n" + response.ErrorException;
                            }
                            catch
                            {
                            }
                            MessageBox.Show(msg);
                        }
                        else
                        {
                            MessageBox.Show("Please enter the Rest API url.");
                            tabControl1.SelectedTab = tabControl1.TabPages["GeneralTABPAGE"];
                            apitxt.Focus();
                        }
                    }
                    else
                    {
                        MessageBox.Show("Please enter the Welcome Message.");
                        tabControl1.SelectedTab = tabControl1.TabPages["GeneralTABPAGE"];
                        welcometxt.Focus();
                    }
                }
                else if (displaysetcmb.Text.ToString().Trim().ToLower() == GlobalStatic.displayType_3_5_Inch_WiFi_JPEG_Image_Display .ToString().Trim().ToLower())
                {
                    if (apitxt.Text.ToString().Trim() != "")
                    {
                        DisplayQr displayQr = new DisplayQr();
                        string _randomfile = "";
                        string _folderpath = System.Windows.Forms.Application.StartupPath + @"\JPEG_Images";
                        displayQr.imageExtensions = GlobalStatic.imageExtensions;
                        string[] allfiles = Directory.GetFiles(_folderpath, "*.*", SearchOption.TopDirectoryOnly)
                                        .Where(displayQr.uploadImageFilter)
                                        .ToArray();
                        if (allfiles.Length > 0)
                        {
                            // pick a random picture from folder
                            Random rnd = new Random();
                            _randomfile = allfiles[rnd.Next(allfiles.Length)];
                        }
                        else
                        {
                            _randomfile = System.Windows.Forms.Application.StartupPath + @"\JPEG_Images\default.jpg";
                        }
                        if (string.IsNullOrWhiteSpace(_randomfile))
                        {
                            _randomfile = System.Windows.Forms.Application.StartupPath + @"\JPEG_Images\default.jpg";
                        }
                        System.Drawing.Image img = System.Drawing.Image.FromStream(new MemoryStream(File.ReadAllBytes(_randomfile)));

                        string _url = apitxt.Text.ToString().Trim();
                        if (_url[_url.Length - 1] != '/')
                        {
                            _url = _url + '/';
                        }
                        if (_url.ToString().ToLower().Contains("https://"))
                        {
                            System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls
                                                               | System.Net.SecurityProtocolType.Tls11
                                                               | System.Net.SecurityProtocolType.Tls12;
                        }

                        int compressionlevel = -1;
                        try
                        {
                            compressionlevel = Convert.ToInt32(compressimagetxt.Text.ToString());
                        }
                        catch {
                            compressionlevel = -1;
                        }
                        byte[] data = DisplayQr.CompressedImage(true,(Bitmap) img, compressionlevel);
                        if (data != null)
                        {
                            var client = new RestSharp.RestClient(_url + @"api/ImageUpload/UploadFile");
                            client.Timeout = 10000;
                            var request = new RestSharp.RestRequest(RestSharp.Method.POST);
                            request.AlwaysMultipartFormData = true;
                            request.AddFile("filedata",data , DateTime.Now.Ticks + ".jpg", "multipart/form-data");
                            RestSharp.IRestResponse response = client.Execute(request);
                            string msg = "";
                            try
                            {
                                msg =response.Content;
                            }
                            catch { }
                            try
                            {
                                msg = msg+ "\n" + response.ErrorMessage;
                            }
                            catch { }
                            try
                            {
                                msg = msg + "\n" + response.ErrorException;
                            }
                            catch { }
                            MessageBox.Show(msg);
                        }
                        else
                        {
                            MessageBox.Show("No Jpeg Image found.");
                        }
                    }
                    else
                    {
                        MessageBox.Show("Please enter the Rest API url.");
                        tabControl1.SelectedTab = tabControl1.TabPages["GeneralTABPAGE"];
                        apitxt.Focus();
                    }
                }
                else if (displaysetcmb.Text.ToString().Trim().ToLower() == GlobalStatic.displayType_7_0_Inch_WiFi_JPEG_Image_Display.ToString().Trim().ToLower())
                {
                    if (apitxt.Text.ToString().Trim() != "")
                    {
                        string _randomfile = "";

                        if (portraitchk.Checked)
                        {
                            DisplayQr displayQr_P = new DisplayQr();
                            string _P_folderpath = System.Windows.Forms.Application.StartupPath + @"\JPEG_Portrait_Images";
                            displayQr_P.imageExtensions = GlobalStatic.imageExtensions;
                            string[] allfiles_p = Directory.GetFiles(_P_folderpath, "*.*", SearchOption.TopDirectoryOnly)
                                            .Where(displayQr_P.uploadImageFilter)
                                            .ToArray();
                            if (allfiles_p.Length > 0)
                            {
                                // pick a random picture from folder
                                Random rnd_p = new Random();
                                _randomfile = allfiles_p[rnd_p.Next(allfiles_p.Length)];
                            }
                            else
                            {
                                _randomfile = System.Windows.Forms.Application.StartupPath + @"\JPEG_Portrait_Images\A1 (480 x 800).jpg";
                            }
                            if (string.IsNullOrWhiteSpace(_randomfile))
                            {
                                _randomfile = System.Windows.Forms.Application.StartupPath + @"\JPEG_Portrait_Images\A1 (480 x 800).jpg";
                            }
                        }
                        else
                        {
                            DisplayQr displayQr_L = new DisplayQr();
                            string _L_folderpath = System.Windows.Forms.Application.StartupPath + @"\JPEG_Landscape_Images";
                            displayQr_L.imageExtensions = GlobalStatic.imageExtensions;
                            string[] allfiles_l = Directory.GetFiles(_L_folderpath, "*.*", SearchOption.TopDirectoryOnly)
                                            .Where(displayQr_L.uploadImageFilter)
                                            .ToArray();
                            if (allfiles_l.Length > 0)
                            {
                                // pick a random picture from folder
                                Random rnd_l = new Random();
                                _randomfile = allfiles_l[rnd_l.Next(allfiles_l.Length)];
                            }
                            else
                            {
                                _randomfile = System.Windows.Forms.Application.StartupPath + @"\JPEG_Landscape_Images\B-DCB 9-Horizontal.jpg";
                            }
                            if (string.IsNullOrWhiteSpace(_randomfile))
                            {
                                _randomfile = System.Windows.Forms.Application.StartupPath + @"\JPEG_Landscape_Images\B-DCB 9-Horizontal.jpg";
                            }
                        }
                        System.Drawing.Image img = System.Drawing.Image.FromStream(new MemoryStream(File.ReadAllBytes(_randomfile)));
                        Bitmap bmp;
                        if (portraitchk.Checked)
                        {
                            bmp = new Bitmap(img, new Size(480, 800));
                        }
                        else
                        {
                            bmp = new Bitmap(img, new Size(800, 480));
                        }

                        string _url = apitxt.Text.ToString().Trim();
                        if (_url[_url.Length - 1] != '/')
                        {
                            _url = _url + '/';
                        }
                        if (_url.ToString().ToLower().Contains("https://"))
                        {
                            System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls
                                                               | System.Net.SecurityProtocolType.Tls11
                                                               | System.Net.SecurityProtocolType.Tls12;
                        }
                        // Clear Previous images first 
                        try
                        {
                            if (portraitchk.Checked)
                            {
                                var client_images = new RestSharp.RestClient(_url + @"api/ImageUpload/DeleteFile?fname=A1 (480 x 800).jpg");
                                client_images.Timeout = 10000;
                                var request_image = new RestSharp.RestRequest(RestSharp.Method.GET);
                                client_images.Execute(request_image);
                            }
                            else
                            {
                                var client_images = new RestSharp.RestClient(_url + @"api/ImageUpload/DeleteFile?fname=B-DCB 9-Horizontal.jpg");
                                client_images.Timeout = 10000;
                                var request_image = new RestSharp.RestRequest(RestSharp.Method.GET);
                                client_images.Execute(request_image);
                            }

                        }
                        catch { }
                        int compressionlevel = -1;
                        try
                        {
                            compressionlevel = Convert.ToInt32(compressimagetxt.Text.ToString());
                        }
                        catch
                        {
                            compressionlevel = -1;
                        }
                        byte[] data = DisplayQr.CompressedImage(true, bmp, compressionlevel);
                        img.Dispose();
                        bmp.Dispose();
                        if (data != null)
                        {
                            var client = new RestSharp.RestClient(_url + @"api/ImageUpload/UploadFile");
                            client.Timeout = 10000;
                            var request = new RestSharp.RestRequest(RestSharp.Method.POST);
                            request.AlwaysMultipartFormData = true;
                            request.AddFile("filedata", data, DateTime.Now.Ticks + ".jpg", "multipart/form-data");
                            RestSharp.IRestResponse response = client.Execute(request);
                            string msg = "";
                            try
                            {
                                msg = response.Content;
                            }
                            catch { }
                            try
                            {
                                msg = msg + "\n" + response.ErrorMessage;
                            }
                            catch { }
                            try
                            {
                                msg = msg + "\n" + response.ErrorException;
                            }
                            catch { }

                            try
                            {
                                if (playaudiochk.Checked)
                                {
                                    var client_audio = new RestSharp.RestClient(_url + @"api/PlayMP3");
                                    client_audio.Timeout = 10000;
                                    var request_audio = new RestSharp.RestRequest(RestSharp.Method.GET);
                                    client_audio.Execute(request_audio);
                                }
                            }
                            catch { }

                            MessageBox.Show(msg);
                        }
                        else
                        {
                            MessageBox.Show("No Jpeg Image found.");
                        }
                    }
                    else
                    {
                        MessageBox.Show("Please enter the Rest API url.");
                        tabControl1.SelectedTab = tabControl1.TabPages["GeneralTABPAGE"];
                        apitxt.Focus();
                    }
                }
            }
            catch (Exception ex2)
            {
                MessageBox.Show(ex2.Message);
            }
        }
    }
}
