/*
 * A small always-on-top-of-game countdown tool: four global hotkeys start WAV-announced timers for
 * repops, skill delay and effect duration, and a recurring guide cue. Settings come from
 * property.xml via SoapFormatter when the form is built, with fixed defaults on any failure, and
 * are written back when the form closes. Hotkey presses reach WndProc, which matches the message
 * LParam against each registered HotKey slot and calls CountStart, SkillCountStart or a toggle.
 * The handlers share the timer ring, the counts table, NextTimer and the two enable flags, all on
 * the UI thread.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.InteropServices;

using GarraDor.Applications.ScreenCapturer2;

using System.IO;
using System.Runtime.Serialization.Formatters.Soap;

namespace Dekaron時間計測
{
	public class MainForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// dwFlags values for PlaySound; SND_ASYNC returns at once while the sound plays, so timer
		/// ticks and hotkeys never block on audio.
		/// </summary>
		private const int SND_SYNC = 0,
					SND_ASYNC             = 1,
					SND_MEMORY  = 4,
					SND_LOOP    = 8,
					SND_NOSTOP  = 16,
					SND_PURGE   = 64,
					SND_NOWAIT  = 8192;
		private System.Windows.Forms.Timer GuideTimer;
		/// <summary>
		/// Guide beeps left before the final guide sound; CountStart sets it to 2 and GuideAlert
		/// counts it down.
		/// </summary>
		private int GuideCount;
		private System.Windows.Forms.Timer DelayTimer;
		private System.Windows.Forms.Timer EffectiveTimer;
		[DllImport("winmm.dll")]
		public static extern long PlaySound(string lpszName, IntPtr hModule, int dwFlags);

		private Property MyProperty;
		
		/// <summary>
		/// Time of the previous repop start, used to detect a long gap between starts.
		/// </summary>
		private System.DateTime lastCount;

		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.NumericUpDown RepopMinute;
		/// <summary>
		/// Start of the current run of closely spaced repop starts; the guide timer is only armed
		/// within 30 minutes of it.
		/// </summary>
		private System.DateTime GuideAlertStart;

		/// <summary>
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox textBox1;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Panel panel1;

		private System.Windows.Forms.NumericUpDown GuideMinute;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Panel panel3;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Panel panel4;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.RadioButton radioButton1A;
		private System.Windows.Forms.RadioButton radioButton1B;
		private System.Windows.Forms.TextBox textBox2;
		private System.Windows.Forms.RadioButton radioButton2A;
		private System.Windows.Forms.RadioButton radioButton2B;
		private System.Windows.Forms.TextBox textBox3;
		private System.Windows.Forms.RadioButton radioButton3A;
		private System.Windows.Forms.RadioButton radioButton3B;
		private System.Windows.Forms.TextBox textBox4;
		private System.Windows.Forms.RadioButton radioButton4A;
		private System.Windows.Forms.RadioButton radioButton4B;
		private System.Windows.Forms.NumericUpDown EffectiveMinute;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.NumericUpDown DelayMinute;

		public MainForm()
		{
			//
			// Windows フォーム デザイナ サポートに必要です。
			//
			InitializeComponent();
			// Fresh instance so the catch block below has an object to fill if loading fails.
			MyProperty = new Property();
			try{
				System.Runtime.Serialization.Formatters.Soap.SoapFormatter serializer = new System.Runtime.Serialization.Formatters.Soap.SoapFormatter();
				using (Stream st = new FileStream("./property.xml", FileMode.Open)){
					MyProperty = (Property)serializer.Deserialize(st);
				}
				// A saved position outside the bounds of the form's screen is reset to 100 so the
				// window cannot reopen off-screen.
				Rectangle screenRectangle = Screen.GetBounds(this);
				if (MyProperty.x <0 || screenRectangle.Right < MyProperty.x){
					MyProperty.x = 100;
				}
				if (MyProperty.y <0 || screenRectangle.Bottom < MyProperty.y){
					MyProperty.y = 100;
				}
			}catch{
				MyProperty.RepopTime = 30000;
				MyProperty.GuideTime = 10000;
				MyProperty.DelayTime = 15000;
				MyProperty.EffectiveTime = 12000;
				MyProperty.ALTorCTR1 = true;
				MyProperty.ALTorCTR2 = true;
				MyProperty.ALTorCTR3 = true;
				MyProperty.ALTorCTR4 = true;
				MyProperty.key1 = (int)Keys.A;
				MyProperty.key2 = (int)Keys.S;
				MyProperty.key3 = (int)Keys.B;
				MyProperty.key4 = (int)Keys.T;
				MyProperty.x = 100;
				MyProperty.y = 100;
				MyProperty.check1 = true;
			}
			this.Location = new Point(MyProperty.x, MyProperty.y);
			// These assignments throw if a value is outside the Minimum/Maximum set in
			// InitializeComponent; the defaults all fall inside them.
			this.RepopMinute.Value = MyProperty.RepopTime;
			this.GuideMinute.Value = MyProperty.GuideTime;
			this.DelayMinute.Value = MyProperty.DelayTime;
			this.EffectiveMinute.Value = MyProperty.EffectiveTime;
			if (MyProperty.ALTorCTR1){radioButton1A.Checked = true;}else{radioButton1B.Checked = true;}
			if (MyProperty.ALTorCTR2){radioButton2A.Checked = true;}else{radioButton2B.Checked = true;}
			if (MyProperty.ALTorCTR3){radioButton3A.Checked = true;}else{radioButton3B.Checked = true;}
			if (MyProperty.ALTorCTR4){radioButton4A.Checked = true;}else{radioButton4B.Checked = true;}

			// Keys codes for A–Z equal the uppercase character codes, so (int)Keys.A, 65, shows as
			// "A".
			textBox1.Text = ((char)MyProperty.key1).ToString();
			textBox2.Text = ((char)MyProperty.key2).ToString();
			textBox3.Text = ((char)MyProperty.key3).ToString();
			textBox4.Text = ((char)MyProperty.key4).ToString();
			this.resetHotKey(0,(Keys)MyProperty.key1, (MyProperty.ALTorCTR1?HotKey.HotKeyModifiers.Alt:HotKey.HotKeyModifiers.Control));
			this.resetHotKey(1,(Keys)MyProperty.key2, (MyProperty.ALTorCTR2?HotKey.HotKeyModifiers.Alt:HotKey.HotKeyModifiers.Control));
			this.resetHotKey(2,(Keys)MyProperty.key3, (MyProperty.ALTorCTR3?HotKey.HotKeyModifiers.Alt:HotKey.HotKeyModifiers.Control));
			this.resetHotKey(3,(Keys)MyProperty.key4, (MyProperty.ALTorCTR4?HotKey.HotKeyModifiers.Alt:HotKey.HotKeyModifiers.Control));
			// Handlers are attached only after the text boxes are filled above, so that filling
			// does not register each hotkey a second time.
			textBox1.KeyPress += new KeyPressEventHandler(textBox_KeyPress);
			textBox2.KeyPress += new KeyPressEventHandler(textBox_KeyPress);
			textBox3.KeyPress += new KeyPressEventHandler(textBox_KeyPress);
			textBox4.KeyPress += new KeyPressEventHandler(textBox_KeyPress);
			textBox1.TextChanged += new EventHandler(textBox1_TextChanged);
			textBox2.TextChanged += new EventHandler(textBox2_TextChanged);
			textBox3.TextChanged += new EventHandler(textBox3_TextChanged);
			textBox4.TextChanged += new EventHandler(textBox4_TextChanged);
			// Only the A buttons are hooked: checking B unchecks A, which raises A's
			// CheckedChanged and re-registers with the new modifier.
			radioButton1A.CheckedChanged += new EventHandler(textBox1_TextChanged);
			radioButton2A.CheckedChanged += new EventHandler(textBox2_TextChanged);
			radioButton3A.CheckedChanged += new EventHandler(textBox3_TextChanged);
			radioButton4A.CheckedChanged += new EventHandler(textBox4_TextChanged);

			// Ten repop timers share one Tick handler; counts maps each timer to its remaining
			// countdown beeps.
			for(int a=0;a<10;a++){
				timers[a] = new Timer();
				timers[a].Tick += new EventHandler(alert);
				counts.Add(timers[a], 3);
			}
			DelayTimer = new Timer();
			DelayTimer.Tick += new EventHandler(DelayAlert);
			EffectiveTimer = new Timer();
			EffectiveTimer.Tick += new EventHandler(EffectiveAlert);

			GuideTimer = new Timer();
			GuideTimer.Tick += new EventHandler(GuideAlert);
			lastCount = System.DateTime.Now;
			GuideAlertStart = System.DateTime.Now;
		}


		/// <summary>
		/// The Repop and Guide minimums of 3100 keep the intervals in CountStart positive after
		/// 3000 or 2000 is subtracted.
		/// </summary>
		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.GuideMinute = new System.Windows.Forms.NumericUpDown();
			this.EffectiveMinute = new System.Windows.Forms.NumericUpDown();
			this.label2 = new System.Windows.Forms.Label();
			this.textBox1 = new System.Windows.Forms.TextBox();
			this.label3 = new System.Windows.Forms.Label();
			this.panel1 = new System.Windows.Forms.Panel();
			this.radioButton1A = new System.Windows.Forms.RadioButton();
			this.radioButton1B = new System.Windows.Forms.RadioButton();
			this.label5 = new System.Windows.Forms.Label();
			this.textBox2 = new System.Windows.Forms.TextBox();
			this.panel3 = new System.Windows.Forms.Panel();
			this.radioButton2A = new System.Windows.Forms.RadioButton();
			this.radioButton2B = new System.Windows.Forms.RadioButton();
			this.label6 = new System.Windows.Forms.Label();
			this.textBox3 = new System.Windows.Forms.TextBox();
			this.panel4 = new System.Windows.Forms.Panel();
			this.radioButton3A = new System.Windows.Forms.RadioButton();
			this.radioButton3B = new System.Windows.Forms.RadioButton();
			this.label4 = new System.Windows.Forms.Label();
			this.textBox4 = new System.Windows.Forms.TextBox();
			this.panel2 = new System.Windows.Forms.Panel();
			this.radioButton4A = new System.Windows.Forms.RadioButton();
			this.radioButton4B = new System.Windows.Forms.RadioButton();
			this.label7 = new System.Windows.Forms.Label();
			this.DelayMinute = new System.Windows.Forms.NumericUpDown();
			this.label8 = new System.Windows.Forms.Label();
			this.RepopMinute = new System.Windows.Forms.NumericUpDown();
			((System.ComponentModel.ISupportInitialize)(this.GuideMinute)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.EffectiveMinute)).BeginInit();
			this.panel1.SuspendLayout();
			this.panel3.SuspendLayout();
			this.panel4.SuspendLayout();
			this.panel2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.DelayMinute)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.RepopMinute)).BeginInit();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.label1.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.label1.Location = new System.Drawing.Point(0, 24);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(48, 19);
			this.label1.TabIndex = 0;
			this.label1.Text = "ガイド";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// GuideMinute
			// 
			this.GuideMinute.Location = new System.Drawing.Point(48, 24);
			this.GuideMinute.Maximum = new System.Decimal(new int[] {
																		30000,
																		0,
																		0,
																		0});
			this.GuideMinute.Minimum = new System.Decimal(new int[] {
																		3100,
																		0,
																		0,
																		0});
			this.GuideMinute.Name = "GuideMinute";
			this.GuideMinute.Size = new System.Drawing.Size(64, 19);
			this.GuideMinute.TabIndex = 1;
			this.GuideMinute.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.GuideMinute.Value = new System.Decimal(new int[] {
																	  6000,
																	  0,
																	  0,
																	  0});
			// 
			// EffectiveMinute
			// 
			this.EffectiveMinute.Location = new System.Drawing.Point(168, 0);
			this.EffectiveMinute.Maximum = new System.Decimal(new int[] {
																		   500000,
																		   0,
																		   0,
																		   0});
			this.EffectiveMinute.Minimum = new System.Decimal(new int[] {
																		   500,
																		   0,
																		   0,
																		   0});
			this.EffectiveMinute.Name = "EffectiveMinute";
			this.EffectiveMinute.Size = new System.Drawing.Size(64, 19);
			this.EffectiveMinute.TabIndex = 1;
			this.EffectiveMinute.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.EffectiveMinute.Value = new System.Decimal(new int[] {
																		  120000,
																		  0,
																		  0,
																		  0});
			// 
			// label2
			// 
			this.label2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.label2.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.label2.Location = new System.Drawing.Point(112, 0);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(56, 19);
			this.label2.TabIndex = 0;
			this.label2.Text = "効果時間";
			this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// textBox1
			// 
			this.textBox1.Location = new System.Drawing.Point(176, 48);
			this.textBox1.Name = "textBox1";
			this.textBox1.ReadOnly = true;
			this.textBox1.Size = new System.Drawing.Size(48, 19);
			this.textBox1.TabIndex = 2;
			this.textBox1.Text = "";
			// 
			// label3
			// 
			this.label3.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.label3.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.label3.Location = new System.Drawing.Point(0, 48);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(72, 19);
			this.label3.TabIndex = 0;
			this.label3.Text = "沸きカウント";
			this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.radioButton1A);
			this.panel1.Controls.Add(this.radioButton1B);
			this.panel1.Location = new System.Drawing.Point(80, 48);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(96, 24);
			this.panel1.TabIndex = 3;
			// 
			// radioButton1A
			// 
			this.radioButton1A.Checked = true;
			this.radioButton1A.Location = new System.Drawing.Point(0, 0);
			this.radioButton1A.Name = "radioButton1A";
			this.radioButton1A.Size = new System.Drawing.Size(48, 16);
			this.radioButton1A.TabIndex = 0;
			this.radioButton1A.TabStop = true;
			this.radioButton1A.Text = "ALT";
			// 
			// radioButton1B
			// 
			this.radioButton1B.Location = new System.Drawing.Point(48, 0);
			this.radioButton1B.Name = "radioButton1B";
			this.radioButton1B.Size = new System.Drawing.Size(48, 16);
			this.radioButton1B.TabIndex = 0;
			this.radioButton1B.Text = "CTR";
			// 
			// label5
			// 
			this.label5.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.label5.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.label5.Location = new System.Drawing.Point(0, 72);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(72, 19);
			this.label5.TabIndex = 0;
			this.label5.Text = "スキルカウント";
			this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// textBox2
			// 
			this.textBox2.Location = new System.Drawing.Point(176, 72);
			this.textBox2.Name = "textBox2";
			this.textBox2.ReadOnly = true;
			this.textBox2.Size = new System.Drawing.Size(48, 19);
			this.textBox2.TabIndex = 2;
			this.textBox2.Text = "";
			// 
			// panel3
			// 
			this.panel3.Controls.Add(this.radioButton2A);
			this.panel3.Controls.Add(this.radioButton2B);
			this.panel3.Location = new System.Drawing.Point(80, 72);
			this.panel3.Name = "panel3";
			this.panel3.Size = new System.Drawing.Size(96, 24);
			this.panel3.TabIndex = 3;
			// 
			// radioButton2A
			// 
			this.radioButton2A.Checked = true;
			this.radioButton2A.Location = new System.Drawing.Point(0, 0);
			this.radioButton2A.Name = "radioButton2A";
			this.radioButton2A.Size = new System.Drawing.Size(48, 16);
			this.radioButton2A.TabIndex = 0;
			this.radioButton2A.TabStop = true;
			this.radioButton2A.Text = "ALT";
			// 
			// radioButton2B
			// 
			this.radioButton2B.Location = new System.Drawing.Point(48, 0);
			this.radioButton2B.Name = "radioButton2B";
			this.radioButton2B.Size = new System.Drawing.Size(48, 16);
			this.radioButton2B.TabIndex = 0;
			this.radioButton2B.Text = "CTR";
			// 
			// label6
			// 
			this.label6.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.label6.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.label6.Location = new System.Drawing.Point(0, 96);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(72, 19);
			this.label6.TabIndex = 0;
			this.label6.Text = "ガイドタイマー";
			this.label6.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// textBox3
			// 
			this.textBox3.Location = new System.Drawing.Point(176, 96);
			this.textBox3.Name = "textBox3";
			this.textBox3.ReadOnly = true;
			this.textBox3.Size = new System.Drawing.Size(48, 19);
			this.textBox3.TabIndex = 2;
			this.textBox3.Text = "";
			// 
			// panel4
			// 
			this.panel4.Controls.Add(this.radioButton3A);
			this.panel4.Controls.Add(this.radioButton3B);
			this.panel4.Location = new System.Drawing.Point(80, 96);
			this.panel4.Name = "panel4";
			this.panel4.Size = new System.Drawing.Size(96, 24);
			this.panel4.TabIndex = 3;
			// 
			// radioButton3A
			// 
			this.radioButton3A.Checked = true;
			this.radioButton3A.Location = new System.Drawing.Point(0, 0);
			this.radioButton3A.Name = "radioButton3A";
			this.radioButton3A.Size = new System.Drawing.Size(48, 16);
			this.radioButton3A.TabIndex = 0;
			this.radioButton3A.TabStop = true;
			this.radioButton3A.Text = "ALT";
			// 
			// radioButton3B
			// 
			this.radioButton3B.Location = new System.Drawing.Point(48, 0);
			this.radioButton3B.Name = "radioButton3B";
			this.radioButton3B.Size = new System.Drawing.Size(48, 16);
			this.radioButton3B.TabIndex = 0;
			this.radioButton3B.Text = "CTR";
			// 
			// label4
			// 
			this.label4.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.label4.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.label4.Location = new System.Drawing.Point(0, 120);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(72, 19);
			this.label4.TabIndex = 0;
			this.label4.Text = "ON/OFF";
			this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// textBox4
			// 
			this.textBox4.Location = new System.Drawing.Point(176, 120);
			this.textBox4.Name = "textBox4";
			this.textBox4.ReadOnly = true;
			this.textBox4.Size = new System.Drawing.Size(48, 19);
			this.textBox4.TabIndex = 2;
			this.textBox4.Text = "";
			// 
			// panel2
			// 
			this.panel2.Controls.Add(this.radioButton4A);
			this.panel2.Controls.Add(this.radioButton4B);
			this.panel2.Location = new System.Drawing.Point(80, 120);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(96, 24);
			this.panel2.TabIndex = 3;
			// 
			// radioButton4A
			// 
			this.radioButton4A.Checked = true;
			this.radioButton4A.Location = new System.Drawing.Point(0, 0);
			this.radioButton4A.Name = "radioButton4A";
			this.radioButton4A.Size = new System.Drawing.Size(48, 16);
			this.radioButton4A.TabIndex = 0;
			this.radioButton4A.TabStop = true;
			this.radioButton4A.Text = "ALT";
			// 
			// radioButton4B
			// 
			this.radioButton4B.Location = new System.Drawing.Point(48, 0);
			this.radioButton4B.Name = "radioButton4B";
			this.radioButton4B.Size = new System.Drawing.Size(48, 16);
			this.radioButton4B.TabIndex = 0;
			this.radioButton4B.Text = "CTR";
			// 
			// label7
			// 
			this.label7.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.label7.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.label7.Location = new System.Drawing.Point(112, 24);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(56, 19);
			this.label7.TabIndex = 0;
			this.label7.Text = "ディレイ";
			this.label7.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// DelayMinute
			// 
			this.DelayMinute.Location = new System.Drawing.Point(168, 24);
			this.DelayMinute.Maximum = new System.Decimal(new int[] {
																		500000,
																		0,
																		0,
																		0});
			this.DelayMinute.Minimum = new System.Decimal(new int[] {
																		500,
																		0,
																		0,
																		0});
			this.DelayMinute.Name = "DelayMinute";
			this.DelayMinute.Size = new System.Drawing.Size(64, 19);
			this.DelayMinute.TabIndex = 1;
			this.DelayMinute.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.DelayMinute.Value = new System.Decimal(new int[] {
																	  150000,
																	  0,
																	  0,
																	  0});
			// 
			// label8
			// 
			this.label8.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.label8.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.label8.Location = new System.Drawing.Point(0, 0);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(48, 19);
			this.label8.TabIndex = 0;
			this.label8.Text = "REPOP";
			this.label8.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// RepopMinute
			// 
			this.RepopMinute.Location = new System.Drawing.Point(48, 0);
			this.RepopMinute.Maximum = new System.Decimal(new int[] {
																		120000,
																		0,
																		0,
																		0});
			this.RepopMinute.Minimum = new System.Decimal(new int[] {
																		3100,
																		0,
																		0,
																		0});
			this.RepopMinute.Name = "RepopMinute";
			this.RepopMinute.Size = new System.Drawing.Size(64, 19);
			this.RepopMinute.TabIndex = 1;
			this.RepopMinute.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.RepopMinute.Value = new System.Decimal(new int[] {
																	  6000,
																	  0,
																	  0,
																	  0});
			// 
			// MainForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
			this.ClientSize = new System.Drawing.Size(232, 173);
			this.Controls.Add(this.textBox1);
			this.Controls.Add(this.textBox2);
			this.Controls.Add(this.textBox3);
			this.Controls.Add(this.textBox4);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.GuideMinute);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.EffectiveMinute);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.panel3);
			this.Controls.Add(this.label6);
			this.Controls.Add(this.panel4);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.panel2);
			this.Controls.Add(this.label7);
			this.Controls.Add(this.DelayMinute);
			this.Controls.Add(this.label8);
			this.Controls.Add(this.RepopMinute);
			this.MaximizeBox = false;
			this.MaximumSize = new System.Drawing.Size(240, 200);
			this.MinimumSize = new System.Drawing.Size(240, 200);
			this.Name = "MainForm";
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "Dekaronタイマー";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.MainForm_Closing);
			this.Deactivate += new System.EventHandler(this.MainForm_Deactivate);
			((System.ComponentModel.ISupportInitialize)(this.GuideMinute)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.EffectiveMinute)).EndInit();
			this.panel1.ResumeLayout(false);
			this.panel3.ResumeLayout(false);
			this.panel4.ResumeLayout(false);
			this.panel2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.DelayMinute)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.RepopMinute)).EndInit();
			this.ResumeLayout(false);

		}
		[STAThread]
		static void Main() 
		{
			Application.Run(new MainForm());
		}
		/// <summary>
		/// Slot 0 starts a repop count, 1 the skill timers, 2 toggles the guide, 3 toggles all
		/// timing.
		/// </summary>
		HotKey[] hotkey = new HotKey[4];

		/// <summary>
		/// A ring of timers allows up to ten overlapping repop countdowns; an eleventh start reuses
		/// the oldest timer and restarts it.
		/// </summary>
		Timer[] timers = new Timer[10];
		Hashtable counts = new Hashtable(10);

		int NextTimer = 0;

		/// <summary>
		/// TimerEnable gates hotkey slots 0–2; GuideTimerEnable only decides whether CountStart
		/// arms the guide.
		/// </summary>
		bool TimerEnable = true;
		bool GuideTimerEnable = true;

		private void CountStart()
		{
			// The first tick fires 3000 ms early so the 3-2-1 beeps end on time: at 30000, 3.wav
			// plays at 27000, 2 at 28000, 1 at 29000, repop.wav at 30000.
			timers[NextTimer].Interval = (int)RepopMinute.Value-3000;
			// Resetting to 3 also restarts the countdown of a reused timer that was still running.
			counts[timers[NextTimer]] = 3;
			timers[NextTimer].Start();
			NextTimer++;
			if (NextTimer>9){NextTimer =0;}

			PlaySound(".\\start.wav", System.IntPtr.Zero, SND_ASYNC);

			// Each repop start cancels any pending guide cue before deciding whether to re-arm it.
			GuideTimer.Stop();
			if(GuideTimerEnable){
				TimeSpan ts = System.DateTime.Now - lastCount;
				// A gap over 1.5× the guide interval begins a new run: with 10000, a gap over
				// 15000 ms resets GuideAlertStart.
				if (ts.TotalMilliseconds > (int)GuideMinute.Value*1.5){
					GuideAlertStart = System.DateTime.Now;
				}
				lastCount = System.DateTime.Now;
				if(((System.DateTime.Now) - GuideAlertStart).TotalMinutes<30){
					// Armed 2000 ms early: with 10000, guide1.wav plays at 8000 and 9000, then
					// guide2.wav at 10000.
					GuideTimer.Interval = (int)GuideMinute.Value-2000;
					GuideTimer.Start();
					GuideCount = 2;
				}
			}
		}
		/// <summary>
		/// Countdown tick: count 3, 2, 1 each play that number's WAV and set a 1 s interval; at 0
		/// repop.wav plays and the timer stops, leaving the count at -1.
		/// </summary>
		private void alert(object sender, EventArgs e)
		{
			Timer t = (Timer)sender;
			if ((int)counts[t]>0){
				PlaySound("./"+counts[sender].ToString()+".wav", System.IntPtr.Zero, SND_ASYNC);
				t.Interval = 1000;
			}else{
				PlaySound("./repop.wav", System.IntPtr.Zero, SND_ASYNC);
				t.Stop();
			}
			counts[t] = (int)counts[t] -1;
		}
		/// <summary>
		/// GuideCount 2 and 1 play guide1.wav; at 0 guide2.wav plays and the timer stops.
		/// </summary>
		private void GuideAlert(object sender, EventArgs e)
		{
			Timer t = (Timer)sender;
			if (GuideCount>0){
				PlaySound("./guide1.wav", System.IntPtr.Zero, SND_ASYNC);
				t.Interval = 1000;
			}else{
				PlaySound("./guide2.wav", System.IntPtr.Zero, SND_ASYNC);
				t.Stop();
			}
			GuideCount--;
		}
		/// <summary>
		/// Both skill timers start together and each fires once, stopping itself in its own
		/// handler.
		/// </summary>
		private void SkillCountStart()
		{
			DelayTimer.Interval = (int)DelayMinute.Value;
			DelayTimer.Start();
			EffectiveTimer.Interval = (int)EffectiveMinute.Value;
			EffectiveTimer.Start();
			PlaySound(".\\skillStart.wav",System.IntPtr.Zero, SND_ASYNC);
		}
		private void DelayAlert(object sender, EventArgs e)
		{
			Timer t = (Timer)sender;
			t.Stop();
			PlaySound("./DelayAlert.wav", System.IntPtr.Zero, SND_ASYNC);
		}
		private void EffectiveAlert(object sender, EventArgs e)
		{
			Timer t = (Timer)sender;
			t.Stop();
			PlaySound("./EffectiveAlert.wav", System.IntPtr.Zero, SND_ASYNC);
		}
		/// <summary>
		/// The boxes are read-only, so a key press is the way a binding changes; uppercasing makes
		/// the character match a Keys letter code, and setting Text raises TextChanged, which
		/// re-registers the hotkey.
		/// </summary>
		private void textBox_KeyPress(object sender, KeyPressEventArgs e)
		{
			TextBox tb = (TextBox)sender;
			tb.Text = e.KeyChar.ToString().ToUpper();
		}
		/// <summary>
		/// Handles both text and radio changes; the first character is cast straight to a Keys
		/// code, which matches for uppercase letters and digits.
		/// </summary>
		private void textBox1_TextChanged(object sender, EventArgs e)
		{
			HotKey.HotKeyModifiers mod;
			if(radioButton1A.Checked){mod = HotKey.HotKeyModifiers.Alt;}else{mod = HotKey.HotKeyModifiers.Control;}
			this.resetHotKey(0,(Keys)textBox1.Text[0], mod);
		}
		private void textBox2_TextChanged(object sender, EventArgs e)
		{
			HotKey.HotKeyModifiers mod;
			if(radioButton2A.Checked){mod = HotKey.HotKeyModifiers.Alt;}else{mod = HotKey.HotKeyModifiers.Control;}
			this.resetHotKey(1,(Keys)textBox2.Text[0], mod);
		}
		private void textBox3_TextChanged(object sender, EventArgs e)
		{
			HotKey.HotKeyModifiers mod;
			if(radioButton3A.Checked){mod = HotKey.HotKeyModifiers.Alt;}else{mod = HotKey.HotKeyModifiers.Control;}
			this.resetHotKey(2,(Keys)textBox3.Text[0], mod);
		}
		private void textBox4_TextChanged(object sender, EventArgs e)
		{
			HotKey.HotKeyModifiers mod;
			if(radioButton4A.Checked){mod = HotKey.HotKeyModifiers.Alt;}else{mod = HotKey.HotKeyModifiers.Control;}
			this.resetHotKey(3,(Keys)textBox4.Text[0], mod);
		}
		/// <summary>
		/// Unregisters the old key first; a construction failure is rethrown wrapped, while a
		/// registration failure leaves the slot null so WndProc skips it.
		/// </summary>
		private void resetHotKey(int num, Keys key, HotKey.HotKeyModifiers mdi)
		{
			if(hotkey[num] != null){hotkey[num].Unregister(this.Handle);}
			try{
				hotkey[num] = new HotKey(key, mdi);
			}catch(Exception e){
				throw new Exception("ホットキーを割り当てられませんでした。",e);
			}
			try{
				hotkey[num].Register(this.Handle);
			}catch{
				hotkey[num] = null;
			}
		}

		/// <summary>
		/// Keys are stored as character codes, matching how the constructor reads them back;
		/// FileMode.Create overwrites the old file.
		/// </summary>
		private void MainForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			MyProperty.RepopTime = (int)RepopMinute.Value;
			MyProperty.DelayTime = (int)DelayMinute.Value;
			MyProperty.EffectiveTime = (int)EffectiveMinute.Value;
			MyProperty.GuideTime = (int)GuideMinute.Value;
			MyProperty.ALTorCTR1 = radioButton1A.Checked;
			MyProperty.ALTorCTR2 = radioButton2A.Checked;
			MyProperty.ALTorCTR3 = radioButton3A.Checked;
			MyProperty.ALTorCTR4 = radioButton4A.Checked;
			MyProperty.key1 = textBox1.Text[0];
			MyProperty.key2 = textBox2.Text[0];
			MyProperty.key3 = textBox3.Text[0];
			MyProperty.key4 = textBox4.Text[0];
			MyProperty.x = Location.X;
			MyProperty.y = Location.Y;
			System.Runtime.Serialization.Formatters.Soap.SoapFormatter serializer = new System.Runtime.Serialization.Formatters.Soap.SoapFormatter();
			using (Stream st = new FileStream("./property.xml", FileMode.Create)){
				serializer.Serialize(st, MyProperty);
			}
		}
		/// <summary>
		/// Moves focus to a label so no edit control keeps focus while the window is inactive.
		/// </summary>
		private void MainForm_Deactivate(object sender, EventArgs e)
		{
			label1.Focus();
		}
		/// <summary>
		/// A WM_HOTKEY message's LParam carries the modifier and key, so comparing it picks the
		/// slot. Slot 3 skips the TimerEnable check so timing can be turned back on, and hotkey
		/// messages are not passed to the base procedure.
		/// </summary>
		protected override void WndProc(ref System.Windows.Forms.Message m)
		{
			if (m.Msg == HotKey.WM_HOTKEY)
			{
				if(TimerEnable && hotkey[0]!=null && hotkey[0].Enabled && hotkey[0].LParam.Equals(m.LParam)){
					this.CountStart();
					return;
				}
				if(TimerEnable && hotkey[1]!=null && hotkey[1].Enabled && hotkey[1].LParam.Equals(m.LParam)){
					this.SkillCountStart();
					return;
				}
				if(TimerEnable && hotkey[2]!=null && hotkey[2].Enabled && hotkey[2].LParam.Equals(m.LParam)){
					if (GuideTimerEnable){
						GuideTimerEnable = false;
						PlaySound(".\\GuideTimerOff.wav", System.IntPtr.Zero, SND_ASYNC);
					}else{
						GuideTimerEnable = true;
						PlaySound(".\\GuideTimerOn.wav", System.IntPtr.Zero, SND_ASYNC);
					}
					return;
				}
				if(hotkey[3]!=null && hotkey[3].Enabled && hotkey[3].LParam.Equals(m.LParam)){
					if (TimerEnable){
						TimerEnable = false;
						PlaySound(".\\disable.wav", System.IntPtr.Zero, SND_ASYNC);
						// Disabling stops every running timer; enabling again does not restart
						// them.
						for(int a=0;a<10;a++){
							timers[a].Stop();
						}
						GuideTimer.Stop();
						DelayTimer.Stop();
						EffectiveTimer.Stop();
					}else{
						TimerEnable = true;
						PlaySound(".\\TimerEnable.wav", System.IntPtr.Zero, SND_ASYNC);
					}
					return;
				}
			}
			else
			{
				// 親クラスのプロシージャーを継続して実行する必要がある。
				base.WndProc(ref m);
			}
		}
		/// <summary>
		/// Hotkey unregistration runs whatever the disposing flag is, while the window handle still
		/// exists before base.Dispose.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(hotkey[0]!=null){hotkey[0].Unregister(this.Handle);}
			if(hotkey[1]!=null){hotkey[1].Unregister(this.Handle);}
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
	}
}
