/*
 * Holds a filter search description: the dialog edits it in four text boxes, and the struct below
 * converts it to and from a single typed phrase. SetOptions fills the boxes from a
 * FiltersSearchDesc and GetOptions splits them back into a new one. Input and output words go
 * through FillControlListWords, which merges repeats case-insensitively into a count. Parse reads
 * "in:" and "out:" sections off the end of a phrase and treats leading "-" words as excluded;
 * ToPhrase writes the same layout back. Empty word lists are stored as null rather than as empty
 * arrays.
 */
using ZENLEVIO.Common;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using WelreVio.Program;
using System.Text;

namespace WelreVio {
  internal class FiltersAdvancedSearchOptions : Form {
    private System.ComponentModel.IContainer components;
    private GroupBox groupMain;
    private Label lbOutput;
    private Label lbInput;
    private Label lbNotName;
    private Label lbName;
    private Button btCancel;
    private Button btOk;
    public TextBox txOutput;
    public TextBox txInput;
    public TextBox txNotName;
    public TextBox txName;

    public FiltersAdvancedSearchOptions() {
      InitializeComponent();
      Text = Translator.Tr("Advanced Search Options");
      groupMain.Text = Translator.Tr("Find filters");
      lbName.Text = Translator.Tr("Containing in name") + ":";
      lbNotName.Text = Translator.Tr("Not containing in name") + ":";
      lbInput.Text = Translator.Tr("With inputs containing in name or type") + ":";
      lbOutput.Text = Translator.Tr("With outputs containing in name or type") + ":";
      btOk.Text = Translator.Tr("OK");
      btCancel.Text = Translator.Tr("Cancel");
      lbName.AutoSize = true;
      lbNotName.AutoSize = true;
      lbInput.AutoSize = true;
      lbOutput.AutoSize = true;

      // Each pair of labels is right-aligned to a shared edge: the wider label's width plus 8. For
      // example, widths 120 and 100 give an edge of 128 and left positions 8 and 28. The name pair
      // and the input/output pair get separate edges, so their text boxes can start at different
      // columns.
      int labelsRight = Math.Max(lbName.Width, lbNotName.Width) + 8;
      lbName.Left = labelsRight - lbName.Width;
      lbNotName.Left = labelsRight - lbNotName.Width;
      labelsRight = Math.Max(lbInput.Width, lbOutput.Width) + 8;
      lbInput.Left = labelsRight - lbInput.Width;
      lbOutput.Left = labelsRight - lbOutput.Width;

      txName.Left = lbName.Right + 6;
      txNotName.Left = lbNotName.Right + 6;
      txInput.Left = lbInput.Right + 6;
      txOutput.Left = lbOutput.Right + 6;

      // Each text box stretches to 12 pixels short of the group's client width, but is never
      // narrower than 15. For example, w = 470 and Left = 134 give a width of 324.
      int w = groupMain.ClientRectangle.Width;
      txName.Width = Math.Max(15, w - txName.Left - 12);
      txNotName.Width = Math.Max(15, w - txNotName.Left - 12);
      txInput.Width = Math.Max(15, w - txInput.Left - 12);
      txOutput.Width = Math.Max(15, w - txOutput.Left - 12);
    }

    private void btCancel_Click(object sender, EventArgs e) {
      DialogResult = DialogResult.Cancel;
      Close();
    }

    /// <summary>
    /// The caller reads GetOptions after the dialog closes with OK.
    /// </summary>
    private void btOk_Click(object sender, EventArgs e) {
      DialogResult = DialogResult.OK;
      Close();
    }

    public void SetOptions(FiltersSearchDesc desc) {
      txName.Text = ConcatenateSearchWords(desc.words);
      txNotName.Text = ConcatenateSearchWords(desc.notWords);
      txInput.Text = ConcatenateSearchWords(desc.inputWords);
      txOutput.Text = ConcatenateSearchWords(desc.outputWords);
    }

    /// <summary>
    /// Name and not-name words are kept as raw split tokens, so duplicates stay. Input and output
    /// words are merged into counts. The level field is not set here and keeps its default value.
    /// </summary>
    public FiltersSearchDesc GetOptions() {
      List<FiltersSearchWord> inputs = null;
      List<FiltersSearchWord> outputs = null;
      string[] words = txName.Text.Split(FiltersSearchDesc.SearchSplitCharacters, StringSplitOptions.RemoveEmptyEntries);
      string[] notWords = txNotName.Text.Split(FiltersSearchDesc.SearchSplitCharacters, StringSplitOptions.RemoveEmptyEntries);
      FiltersSearchDesc.FillControlListWords(txInput.Text, ref inputs);
      FiltersSearchDesc.FillControlListWords(txOutput.Text, ref outputs);
      return new FiltersSearchDesc {
        words = (words == null || words.Length == 0) ? null : words,
        notWords = (notWords == null || notWords.Length == 0) ? null : notWords,
        inputWords = (inputs == null || inputs.Count == 0) ? null : inputs.ToArray(),
        outputWords = (outputs == null || outputs.Count == 0) ? null : outputs.ToArray(),
      };
    }

    /// <summary>
    /// Joins the trimmed, non-blank words with single spaces. A null or empty array gives an empty
    /// string.
    /// </summary>
    private static string ConcatenateSearchWords(string[] list) {
      if (list == null || list.Length == 0)
        return string.Empty;
      var sb = new StringBuilder();
      foreach (var word in list)
        if (!string.IsNullOrWhiteSpace(word)) {
          if (sb.Length > 0)
            sb.Append(' ');
          sb.Append(word.Trim());
        }
      return sb.ToString();
    }
    private static string ConcatenateSearchWords(FiltersSearchWord[] list) {
      if (list == null || list.Length == 0)
        return string.Empty;
      var sb = new StringBuilder();
      foreach (var wordDesc in list)
        if (!string.IsNullOrWhiteSpace(wordDesc.word)) {
          string word = wordDesc.word.Trim();
          // Each word is written numOccurrences times, so splitting the text again through
          // FillControlListWords restores the count. For example, {word = "Image", numOccurrences
          // = 2} gives "Image Image". A count of zero writes nothing.
          for (int i = 0; i < wordDesc.numOccurrences; ++i) {
            if (sb.Length > 0)
              sb.Append(' ');
            sb.Append(word);
          }
        }
      return sb.ToString();
    }

    protected override void Dispose(bool disposing) {
      if (disposing && (components != null)) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    /// <summary>Required method for Designer support - do not modify
    /// the contents of this method with the code editor.</summary>
    private void InitializeComponent() {
      this.groupMain = new System.Windows.Forms.GroupBox();
      this.txOutput = new System.Windows.Forms.TextBox();
      this.lbOutput = new System.Windows.Forms.Label();
      this.txInput = new System.Windows.Forms.TextBox();
      this.lbInput = new System.Windows.Forms.Label();
      this.txNotName = new System.Windows.Forms.TextBox();
      this.lbNotName = new System.Windows.Forms.Label();
      this.txName = new System.Windows.Forms.TextBox();
      this.lbName = new System.Windows.Forms.Label();
      this.btCancel = new System.Windows.Forms.Button();
      this.btOk = new System.Windows.Forms.Button();
      this.groupMain.SuspendLayout();
      this.SuspendLayout();
      // 
      // groupMain
      // 
      this.groupMain.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.groupMain.Controls.Add(this.txOutput);
      this.groupMain.Controls.Add(this.lbOutput);
      this.groupMain.Controls.Add(this.txInput);
      this.groupMain.Controls.Add(this.lbInput);
      this.groupMain.Controls.Add(this.txNotName);
      this.groupMain.Controls.Add(this.lbNotName);
      this.groupMain.Controls.Add(this.txName);
      this.groupMain.Controls.Add(this.lbName);
      this.groupMain.Location = new System.Drawing.Point(12, 12);
      this.groupMain.Name = "groupMain";
      this.groupMain.Size = new System.Drawing.Size(470, 169);
      this.groupMain.TabIndex = 0;
      this.groupMain.TabStop = false;
      this.groupMain.Text = "#";
      // 
      // txOutput
      // 
      this.txOutput.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.txOutput.Location = new System.Drawing.Point(223, 123);
      this.txOutput.Name = "txOutput";
      this.txOutput.Size = new System.Drawing.Size(232, 20);
      this.txOutput.TabIndex = 7;
      // 
      // lbOutput
      // 
      this.lbOutput.Location = new System.Drawing.Point(6, 126);
      this.lbOutput.Name = "lbOutput";
      this.lbOutput.Size = new System.Drawing.Size(211, 18);
      this.lbOutput.TabIndex = 6;
      this.lbOutput.Text = "#";
      this.lbOutput.TextAlign = System.Drawing.ContentAlignment.TopRight;
      // 
      // txInput
      // 
      this.txInput.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.txInput.Location = new System.Drawing.Point(223, 96);
      this.txInput.Name = "txInput";
      this.txInput.Size = new System.Drawing.Size(232, 20);
      this.txInput.TabIndex = 5;
      // 
      // lbInput
      // 
      this.lbInput.Location = new System.Drawing.Point(6, 99);
      this.lbInput.Name = "lbInput";
      this.lbInput.Size = new System.Drawing.Size(211, 18);
      this.lbInput.TabIndex = 4;
      this.lbInput.Text = "#";
      this.lbInput.TextAlign = System.Drawing.ContentAlignment.TopRight;
      // 
      // txNotName
      // 
      this.txNotName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.txNotName.Location = new System.Drawing.Point(148, 57);
      this.txNotName.Name = "txNotName";
      this.txNotName.Size = new System.Drawing.Size(307, 20);
      this.txNotName.TabIndex = 3;
      // 
      // lbNotName
      // 
      this.lbNotName.Location = new System.Drawing.Point(6, 60);
      this.lbNotName.Name = "lbNotName";
      this.lbNotName.Size = new System.Drawing.Size(136, 18);
      this.lbNotName.TabIndex = 2;
      this.lbNotName.Text = "#";
      this.lbNotName.TextAlign = System.Drawing.ContentAlignment.TopRight;
      // 
      // txName
      // 
      this.txName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.txName.Location = new System.Drawing.Point(148, 29);
      this.txName.Name = "txName";
      this.txName.Size = new System.Drawing.Size(307, 20);
      this.txName.TabIndex = 1;
      // 
      // lbName
      // 
      this.lbName.Location = new System.Drawing.Point(6, 32);
      this.lbName.Name = "lbName";
      this.lbName.Size = new System.Drawing.Size(136, 18);
      this.lbName.TabIndex = 0;
      this.lbName.Text = "#";
      this.lbName.TextAlign = System.Drawing.ContentAlignment.TopRight;
      // 
      // btCancel
      // 
      this.btCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.btCancel.Location = new System.Drawing.Point(392, 187);
      this.btCancel.Name = "btCancel";
      this.btCancel.Size = new System.Drawing.Size(90, 23);
      this.btCancel.TabIndex = 2;
      this.btCancel.Text = "#";
      this.btCancel.UseVisualStyleBackColor = true;
      this.btCancel.Click += new System.EventHandler(this.btCancel_Click);
      // 
      // btOk
      // 
      this.btOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.btOk.Location = new System.Drawing.Point(296, 187);
      this.btOk.Name = "btOk";
      this.btOk.Size = new System.Drawing.Size(90, 23);
      this.btOk.TabIndex = 1;
      this.btOk.Text = "#";
      this.btOk.UseVisualStyleBackColor = true;
      this.btOk.Click += new System.EventHandler(this.btOk_Click);
      // 
      // FiltersAdvancedSearchOptions
      // 
      this.AcceptButton = this.btOk;
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.CancelButton = this.btCancel;
      this.ClientSize = new System.Drawing.Size(494, 222);
      this.Controls.Add(this.btOk);
      this.Controls.Add(this.btCancel);
      this.Controls.Add(this.groupMain);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "FiltersAdvancedSearchOptions";
      this.ShowInTaskbar = false;
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.Text = "#";
      this.groupMain.ResumeLayout(false);
      this.groupMain.PerformLayout();
      this.ResumeLayout(false);

    }

    #endregion
  }

  internal struct FiltersSearchDesc {
    public string[] words;
    public string[] notWords;
    public FiltersSearchWord[] inputWords;
    public FiltersSearchWord[] outputWords;
    /// <summary>
    /// Parse sets this to UserLevel.Advanced.
    /// </summary>
    public UserLevel level;

    public static FiltersSearchDesc Parse(string text) {
      text = text.Trim();
      List<string> words = null;
      List<string> notWords = null;
      List<FiltersSearchWord> inputWords = null;
      List<FiltersSearchWord> outputWords = null;

      // Each pass removes the last "in:" or "out:" marker (case-insensitive) together with
      // everything after it. That tail is that marker's word list, and the loop continues on the
      // shortened text. For example, "blur in: image out: region": the first pass sends "region"
      // to the outputs, the second sends "image" to the inputs, and "blur" remains. A marker is
      // also found inside a longer token ending in it, such as "main:".
      while (true) {
        int iIn = text.LastIndexOf("in:", text.Length - 1, StringComparison.InvariantCultureIgnoreCase);
        int iOut = text.LastIndexOf("out:", text.Length - 1, StringComparison.InvariantCultureIgnoreCase);
        // The two indexes can be equal only when both are -1, since the markers start with
        // different letters. The loop ends when neither marker is left.
        if (iIn > -1 && iIn > iOut) {
          string fragment = text.Substring(iIn + 3);
          text = text.Substring(0, iIn).TrimEnd();
          FillControlListWords(fragment, ref inputWords);
        }
        else if (iOut > -1 && iOut > iIn) {
          string fragment = text.Substring(iOut + 4);
          text = text.Substring(0, iOut).TrimEnd();
          FillControlListWords(fragment, ref outputWords);
        }
        else {
          break;
        }
      }

      foreach (var wordFrag in text.Split(SearchSplitCharacters, StringSplitOptions.RemoveEmptyEntries)) {
        string str = wordFrag.Trim();
        if (!string.IsNullOrEmpty(str)) {
          // A leading "-" marks an excluded word with the dash removed. A lone "-" is dropped.
          if (str.StartsWith("-")) {
            if (str.Length > 1) {
              if (notWords == null)
                notWords = new List<string>();
              notWords.Add(str.Substring(1).TrimStart());
            }
          }
          else {
            if (words == null)
              words = new List<string>();
            words.Add(str);
          }
        }
      }

      return new FiltersSearchDesc {
        words = (words == null || words.Count == 0) ? null : words.ToArray(),
        notWords = (notWords == null || notWords.Count == 0) ? null : notWords.ToArray(),
        inputWords = (inputWords == null || inputWords.Count == 0) ? null : inputWords.ToArray(),
        outputWords = (outputWords == null || outputWords.Count == 0) ? null : outputWords.ToArray(),
        level = UserLevel.Advanced,
      };
    }

    /// <summary>
    /// Writes plain words, then "-" words, then the " in:" and " out:" sections, repeating each
    /// word by its count, and trims the leading space. For example, words ["blur"], notWords
    /// ["gray"] and inputWords [{image, 2}] give "blur -gray in: image image". The sections come
    /// last because Parse reads them off the end.
    /// </summary>
    public string ToPhrase() {
      var sb = new System.Text.StringBuilder();
      
      if (this.words != null)
        foreach (string word in this.words)
          sb.Append(' ').Append(word);

      if (this.notWords != null)
        foreach (string notWord in this.notWords)
          sb.Append(" -").Append(notWord);

      if (this.inputWords != null) {
        sb.Append(" in:");
        foreach (var word in this.inputWords)
          for (int i = 0; i < word.numOccurrences; ++i)
            sb.Append(' ').Append(word.word);
      }

      if (this.outputWords != null) {
        sb.Append(" out:");
        foreach (var word in this.outputWords)
          for (int i = 0; i < word.numOccurrences; ++i)
            sb.Append(' ').Append(word.word);
      }
      return sb.ToString().TrimStart();
    }

    /// <summary>
    /// The same separators are used by Parse, GetOptions and FillControlListWords.
    /// </summary>
    public static readonly char[] SearchSplitCharacters = new char[] { ' ', '\t', ',', ';' };

    /// <summary>
    /// Creates the list only when a non-empty token appears, so the ref stays null for blank input.
    /// A word that repeats ignoring case only raises the count of the first entry, which keeps its
    /// first spelling.
    /// </summary>
    public static void FillControlListWords(string controlFragment, ref List<FiltersSearchWord> wordsBuffer) {
      if (string.IsNullOrWhiteSpace(controlFragment))
        return;
      foreach (var fragment in controlFragment.Split(SearchSplitCharacters, StringSplitOptions.RemoveEmptyEntries)) {
        string str = fragment.Trim();
        if (!string.IsNullOrEmpty(str)) {
          if (wordsBuffer == null)
            wordsBuffer = new List<FiltersSearchWord>();
          int index = wordsBuffer.FindIndex((FiltersSearchWord w) => { return w.word.Equals(str, StringComparison.InvariantCultureIgnoreCase); });
          if (index > -1) {
            var item = wordsBuffer[index];
            item.numOccurrences++;
            wordsBuffer[index] = item;
          }
          else {
            wordsBuffer.Add(new FiltersSearchWord { word = str, numOccurrences = 1 });
          }
        }
      }
    }
  }
}
