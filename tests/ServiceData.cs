/*
 * Gives each test class its own data file: the constructor points EVNOFEN_DATA at a unique
 * temporary XML path, and Dispose deletes it. SignIn logs in through the data layer singleton and
 * loads lookup tables, asserting both succeed. Tests run one at a time because the environment
 * variable and singleton are process-wide.
 */
using System;
using System.IO;
using EvnoFen;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TaskVision.Tests
{
    /// <summary>
    /// A fresh working copy of the stand-in services' seed for one test class.
    /// </summary>
    public class ServiceData : IDisposable
    {
        private readonly string m_Path = Path.Combine(Path.GetTempPath(), "evnofen-" + Guid.NewGuid() + ".xml");

        public ServiceData()
        {
            Environment.SetEnvironmentVariable("EVNOFEN_DATA", m_Path);
        }

        public static DataLayer SignIn(string user = "admin", string password = "admin123")
        {
            DataLayer dataLayer = DataLayerSingleton.Instance();
            Assert.Equal(DataLayerResultType.Success, dataLayer.Login(user, password).ResultType);
            Assert.Equal(DataLayerResultType.Success, dataLayer.GetLookUpTables().ResultType);
            return dataLayer;
        }

        public void Dispose()
        {
            File.Delete(m_Path);
        }
    }
}
