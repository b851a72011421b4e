using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BUG.NorvaTor.Pelnotia.Nas.BMailSetup;
using LanguageXML;

namespace WSUtil.Tests
{
    /// <summary>
    /// Run as BMailSetup.Tests.exe in BMailSetup's install folder: opens the main window as Program.Main does and uses
    /// it as a user would, through its handlers: notification on, the server, the daily report, disk errors, boot and
    /// event triggers, a recipient and a trigger through their dialogs, then OK. A failure leaves its message box open
    /// (the test then times out).
    /// </summary>
    public static class FormDriver
    {
        [STAThread]
        public static void Main()
        {
            CLanguage lang = new CLanguage();
            lang.Open("languageBMailSetup.xml_");
            SettingForm form = new SettingForm(lang);
            Timer timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                foreach (Form dialog in Application.OpenForms.Cast<Form>().ToArray())
                {
                    if (dialog is ToAddressEditDialog)
                    {
                        Field<TextBox>(dialog, "m_ToAddressTextBox").Text = "admin@example.com";
                        Click(dialog, "m_OKButton");
                    }
                    else if (dialog is EventTriggerEditDialog)
                    {
                        Field<TextBox>(dialog, "m_SourceTextBox").Text = "BMailTest";
                        Field<TextBox>(dialog, "m_EventIdTextBox").Text = "4321";
                        Click(dialog, "m_OKButton");
                    }
                }
            };
            form.Shown += (s, e) =>
            {
                timer.Start();
                Field<CheckBox>(form, "m_EnableCheckBox").Checked = true;
                Field<TextBox>(form, "m_SmtpServerTextBox").Text = "127.0.0.1";
                foreach (string name in new[] { "m_PeriodicReportCheckBox", "m_HddErrorCheckBox", "m_BootRebootCheckBox", "m_EventIdCheckBox" })
                {
                    Field<CheckBox>(form, name).Checked = true;
                }
                Click(form, "m_ToAddressAddButton");
                Click(form, "m_EventTriggerAddButton");
                Click(form, "m_OKButton");
            };
            Application.Run(form);
        }

        public static T Field<T>(object inObject, string inName)
        {
            return (T)inObject.GetType().GetField(inName, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(inObject);
        }

        static void Click(Form inForm, string inButton)
        {
            inForm.GetType().GetMethod("Button_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(inForm, new object[] { Field<Button>(inForm, inButton), EventArgs.Empty });
        }

        /// <summary>
        /// Runs inAction and closes the message box it shows; returns the box's text.
        /// </summary>
        public static string CloseMessageBoxWhile(Action inAction)
        {
            string text = null;
            Timer timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToArray())
                {
                    text = (string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box);
                    box.Close();
                }
            };
            timer.Start();
            inAction();
            timer.Stop();
            return text;
        }
    }
}
