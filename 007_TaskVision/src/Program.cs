using System;
using System.Collections;
using System.Windows.Forms;
using EvnoFen;

namespace TaskVision
{
    static class Program
    {
        public static MainForm MainFormInstance;

        /// <summary>
        /// Signs the user in and runs the main window.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            if (SignIn.Run(DataLayerSingleton.Instance()) && LoadMainForm())
                Application.Run(MainFormInstance);
        }

        /// <summary>
        /// Loads the lookup tables, the kens and the events, and makes the main window; a failure
        /// is said.
        /// </summary>
        internal static bool LoadMainForm()
        {
            DataLayer dataLayer = DataLayerSingleton.Instance();
            dataLayer.GetLookUpTables();
            DataLayerResult regions = dataLayer.MakeKensRegionObjects();
            DataLayerResult events = dataLayer.GetEvents(false);
            if (regions.ResultType != DataLayerResultType.Success || events.ResultType != DataLayerResultType.Success)
            {
                HebMessageBox.Show(regions.ErrorMessage != null ? dataLayer.TranslateErrorMessage(regions) : "טעינת הנתונים נכשלה.", MessageBoxIcon.Error);
                return false;
            }
            MainFormInstance = new MainForm((ArrayList)regions.data);
            return true;
        }
    }
}
