namespace GenicamKit.UI.Tools.GenApiEditors
{

	/// <summary>
	/// Value editing control class
	/// </summary>
	partial class ValueEdit
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.textValue = new System.Windows.Forms.TextBox();
			this.lbUnit = new System.Windows.Forms.Label();
			this.btPlus = new System.Windows.Forms.Button();
			this.btMinus = new System.Windows.Forms.Button();
			this.btSave = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// textValue
			// 
			this.textValue.Location = new System.Drawing.Point(20, 20);
			this.textValue.MaxLength = 50;
			this.textValue.Name = "textValue";
			this.textValue.Size = new System.Drawing.Size(277, 20);
			this.textValue.TabIndex = 0;
			this.textValue.TextChanged += new System.EventHandler(this.textValue_TextChanged);
			this.textValue.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textValue_KeyPress);
			// 
			// lbUnit
			// 
			this.lbUnit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.lbUnit.AutoSize = true;
			this.lbUnit.Location = new System.Drawing.Point(329, 23);
			this.lbUnit.Name = "lbUnit";
			this.lbUnit.Size = new System.Drawing.Size(0, 13);
			this.lbUnit.TabIndex = 1;
			// 
			// btPlus
			// 
			this.btPlus.Enabled = false;
			this.btPlus.Location = new System.Drawing.Point(20, 46);
			this.btPlus.Name = "btPlus";
			this.btPlus.Size = new System.Drawing.Size(23, 23);
			this.btPlus.TabIndex = 2;
			this.btPlus.Text = "+";
			this.btPlus.UseVisualStyleBackColor = true;
			this.btPlus.Click += new System.EventHandler(this.btPlus_Click);
			// 
			// btMinus
			// 
			this.btMinus.Enabled = false;
			this.btMinus.Location = new System.Drawing.Point(49, 46);
			this.btMinus.Name = "btMinus";
			this.btMinus.Size = new System.Drawing.Size(23, 23);
			this.btMinus.TabIndex = 3;
			this.btMinus.Text = "-";
			this.btMinus.UseVisualStyleBackColor = true;
			this.btMinus.Click += new System.EventHandler(this.btMinus_Click);
			// 
			// btSave
			// 
			this.btSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btSave.Enabled = false;
			this.btSave.Location = new System.Drawing.Point(245, 46);
			this.btSave.Name = "btSave";
			this.btSave.Size = new System.Drawing.Size(75, 23);
			this.btSave.TabIndex = 4;
			this.btSave.Text = "Save";
			this.btSave.UseVisualStyleBackColor = true;
			this.btSave.Click += new System.EventHandler(this.btSave_Click);
			// 
			// ValueEdit
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.btSave);
			this.Controls.Add(this.btMinus);
			this.Controls.Add(this.btPlus);
			this.Controls.Add(this.lbUnit);
			this.Controls.Add(this.textValue);
			this.Name = "ValueEdit";
			this.Size = new System.Drawing.Size(340, 90);
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		/// <summary>
		/// decrement value button
		/// </summary>
		private System.Windows.Forms.Button btMinus;

		/// <summary>
		/// increment value button
		/// </summary>
		private System.Windows.Forms.Button btPlus;

		/// <summary>
		/// Save changes button
		/// </summary>
		private System.Windows.Forms.Button btSave;

		/// <summary>
		/// Unit name label
		/// </summary>
		private System.Windows.Forms.Label lbUnit;

		/// <summary>
		/// Text box for editing value
		/// </summary>
		private System.Windows.Forms.TextBox textValue;
	}
}
