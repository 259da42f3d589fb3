using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ZENLEVIO.Forms;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// SyveRel.exe run through its own Main: a timer on the same thread looks at the window the
    /// program opens, acts on it and closes it.
    /// </summary>
    public class SyveRelTests
    {
        static readonly MethodInfo Main = Assembly.Load("SyveRel").GetType("SyveRel.Registration")
            .GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic);

        static IEnumerable<string> Texts(Control control)
        {
            return new[] { control.Text }.Concat(control.Controls.Cast<Control>().SelectMany(Texts));
        }

        /// <summary>Runs Main; onForm gets each window it opens, which is closed afterwards.</summary>
        static List<Form> Run(string[] args, Action<Form> onForm)
        {
            var seen = new List<Form>();
            using (var timer = new Timer { Interval = 200 })
            {
                timer.Tick += (s, e) =>
                {
                    foreach (var form in Application.OpenForms.Cast<Form>().Where(f => f.Modal && !seen.Contains(f)).ToList())
                    {
                        seen.Add(form);
                        try { onForm(form); }
                        finally { form.Close(); }
                    }
                };
                timer.Start();
                Main.Invoke(null, new object[] { args });
            }
            return seen;
        }

        [Theory]
        [InlineData(new string[0], "DRAMEVAN Nothing - Registration", "Nothing")]
        [InlineData(new[] { "--NoBrand", "-LICENSE", "Smart", "-product-name", "My Vision" }, "My Vision - Registration", "My Vision")]
        public void ShowsRegistrationWindowThatRefusesEveryKey(string[] args, string title, string product)
        {
            string status = null;
            bool stayedOpen = false;
            var texts = new List<string>();
            var forms = Run(args, form =>
            {
                texts.AddRange(Texts(form));
                form.Controls.Find("keyTextBox", true)[0].Text = "ABCD-1234-EFGH";
                ((Button)form.Controls.Find("registerButton", true)[0]).PerformClick();
                status = form.Controls.Find("statusLabel", true)[0].Text;
                stayedOpen = form.DialogResult == DialogResult.None;
            });

            var window = Assert.IsType<RegistrationForm>(Assert.Single(forms));
            Assert.Equal(title, window.Text);
            Assert.Contains(product, texts);
            Assert.StartsWith("The license key was not accepted.", status);
            Assert.True(stayedOpen);
        }

        [Theory]
        [InlineData(new[] { "-unknown" }, "Program was called with invalid command line arguments.")]
        [InlineData(new[] { "-nobrand", "-license" }, "Program was called with invalid command line arguments.")]
        [InlineData(new[] { "-productname" }, "Program was called with invalid command line arguments.")]
        [InlineData(new[] { "-license", "smart" }, "Program was called with invalid argument: smart")]
        public void InvalidArgumentShowsMessageAndEnds(string[] args, string message)
        {
            var texts = new List<string>();
            var forms = Run(args, form => texts.AddRange(Texts(form)));

            Assert.IsType<ZENLEVIO.Forms.MessageBox>(Assert.Single(forms));
            Assert.Contains("Invalid argument", texts);
            Assert.Contains(message, texts);
        }
    }
}
