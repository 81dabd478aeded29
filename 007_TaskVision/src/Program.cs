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
        /// Signs the user in, loads the lookup tables, the kens and the events, and runs the main
        /// window.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            DataLayer dataLayer = DataLayerSingleton.Instance();
            if (!SignIn.Run(dataLayer))
                return;

            dataLayer.GetLookUpTables();
            DataLayerResult regions = dataLayer.MakeKensRegionObjects();
            DataLayerResult events = dataLayer.GetEvents(false);
            if (regions.ResultType != DataLayerResultType.Success || events.ResultType != DataLayerResultType.Success)
            {
                HebMessageBox.Show(regions.ErrorMessage != null ? dataLayer.TranslateErrorMessage(regions) : "טעינת הנתונים נכשלה.", MessageBoxIcon.Error);
                return;
            }
            MainFormInstance = new MainForm((ArrayList)regions.data);
            Application.Run(MainFormInstance);
        }
    }
}
