/*
 * Drives the program's windows from tests. Dialogs polls open forms on a WinForms timer and closes
 * each visible modal one. If the form has a control named lblText, it records that text and
 * answers with Answer; otherwise it hands the form to Other. Screens reads private fields and
 * calls methods by reflection, and Start signs in through SignIn.Run while a Dialogs instance
 * fills in the sign-in form. The timer ticks only while the UI thread pumps messages, so dialogs
 * are answered only inside a modal loop or Pump.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Crownwood.Magic.Menus;
using Xunit;

namespace TaskVision.Tests
{
    /// <summary>
    /// Answers the modal dialogs the program opens while it is in use, and records what its
    /// message boxes said.
    /// </summary>
    public class Dialogs : IDisposable
    {
        private readonly Timer m_Timer = new Timer();
        /// <summary>
        /// A form stays in OpenForms until its modal loop sees the DialogResult, so later ticks can
        /// still find it; this set stops its text from being recorded twice.
        /// </summary>
        private readonly HashSet<Form> m_Handled = new HashSet<Form>();
        public readonly List<string> Said = new List<string>();
        public DialogResult Answer = DialogResult.OK;
        // Handles other modal forms; returns true when it closed one.
        public Func<Form, bool> Other;

        public Dialogs()
        {
            m_Timer.Interval = 30;
            m_Timer.Tick += delegate
            {
                // ToArray takes a snapshot because answered forms close and change OpenForms while
                // the loop runs.
                foreach (Form form in Application.OpenForms.Cast<Form>().ToArray())
                {
                    if (!form.Visible || !form.Modal || m_Handled.Contains(form))
                        continue;
                    Control[] text = form.Controls.Find("lblText", true);
                    if (text.Length > 0)
                    {
                        Said.Add(text[0].Text);
                        // Setting DialogResult on a modal form ends its ShowDialog with that
                        // value.
                        form.DialogResult = Answer;
                        m_Handled.Add(form);
                    }
                    else if (Other != null && Other(form))
                        m_Handled.Add(form);
                }
            };
            m_Timer.Start();
        }

        public void Dispose()
        {
            m_Timer.Stop();
            m_Timer.Dispose();
        }
    }

    public static class Screens
    {
        public static T Field<T>(object owner, string name)
        {
            // Only non-public instance fields of the runtime type are searched; a name that is not
            // found makes GetValue fail on null.
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        public static object Call(object owner, string name, params object[] args)
        {
            // Public and non-public instance methods are searched by name alone, so an overloaded
            // name makes GetMethod throw.
            return owner.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public).Invoke(owner, args);
        }

        /// <summary>
        /// Chooses a page's menu command, as its popup menu or shortcut would.
        /// </summary>
        public static void Click(object page, string command)
        {
            Field<MenuCommand>(page, command).PerformClick();
        }

        public static void Pump()
        {
            // Five DoEvents passes let messages posted while handling earlier ones run too.
            for (int i = 0; i < 5; i++)
                Application.DoEvents();
        }

        /// <summary>
        /// Starts the program as Main does, signing in through its dialog, and shows the main
        /// window.
        /// </summary>
        public static MainForm Start(string user = "admin", string password = "admin123")
        {
            // Disposing the Dialogs stops its timer once sign-in is over, so it cannot answer
            // later forms.
            using (Dialogs dialogs = new Dialogs())
            {
                dialogs.Other = delegate(Form form)
                {
                    SignIn signIn = form as SignIn;
                    if (signIn == null)
                        return false;
                    signIn.UserName = user;
                    signIn.Password = password;
                    signIn.DialogResult = DialogResult.OK;
                    return true;
                };
                Assert.True(SignIn.Run(EvnoFen.DataLayerSingleton.Instance()));
            }
            Assert.True(Program.LoadMainForm());
            Program.MainFormInstance.Show();
            Pump();
            return Program.MainFormInstance;
        }

        /// <summary>
        /// Answers a save dialog with the path.
        /// </summary>
        public static Func<Form, bool> SaveAs(string path)
        {
            return delegate(Form form)
            {
                // Only unowned forms whose type name contains DialogForm are treated as the save
                // dialog; any other form is left for later ticks.
                if (!(form.Owner == null && form.GetType().FullName.Contains("DialogForm")))
                    return false;
                // The file-name box is found by its text ending in .xls; First throws if no such
                // box exists.
                All(form).OfType<ComboBox>().First(c => c.Text.EndsWith(".xls")).Text = path;
                All(form).OfType<Button>().First(b => b.Text == "Save").PerformClick();
                return true;
            };
        }

        public static IEnumerable<Control> All(Control parent)
        {
            foreach (Control child in parent.Controls)
            {
                yield return child;
                // Pre-order walk: each control comes before all of its descendants.
                foreach (Control grandChild in All(child))
                    yield return grandChild;
            }
        }

        /// <summary>
        /// The DataGridView that shows a page's grid.
        /// </summary>
        public static DataGridView Grid(Control page)
        {
            // Single throws if the page holds no grid or more than one.
            return All(page).OfType<DataGridView>().Single();
        }

        public static TabControl Tabs(MainForm main)
        {
            return Field<TabControl>(main, "tabPages");
        }

        public static Control CurrentPage(MainForm main)
        {
            // This assumes the selected tab's first child control is the page.
            return Tabs(main).SelectedTab.Controls[0];
        }
    }
}
