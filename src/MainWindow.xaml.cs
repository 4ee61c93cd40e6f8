/*
 * On window load, this runs a fixed sequence of SQL Server commands against the SABA database. It
 * enables CLR, switches SABA to emergency mode, deletes and rebuilds its transaction log in the
 * application folder, brings it online, runs a repair check in single-user mode and restores
 * multi-user access. Each command goes through SQL_RUN, which opens a new connection from
 * Init_ConnectionSaba for the named catalog. Any failure stops the sequence and shows the
 * exception message; success shows a message and shuts the application down.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Windows;
using System.Windows.Controls;

namespace NoTO
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                SQL_RUN("SP_CONFIGURE 'CLR Enabled', 1", "SABA");
                SQL_RUN("RECONFIGURE", "SABA");
                // The database state changes run from MASTER, since the database being altered is
                // SABA itself.
                SQL_RUN("ALTER DATABASE SABA SET EMERGENCY", "MASTER");
                string logFile = AppDomain.CurrentDomain.BaseDirectory + "Saba_Data_log.Ldf";
                // The existing log file at this path is removed before REBUILD LOG creates a new
                // one there; File.Delete does nothing if the file is absent.
                File.Delete(logFile);
                // Single quotes in the path are doubled so it stays a valid T-SQL string literal.
                SQL_RUN("ALTER DATABASE SABA  REBUILD LOG ON (Name=SABA_log,filename='" + logFile.Replace("'", "''") + "') ", "MASTER");
                SQL_RUN(" ALTER DATABASE SABA SET ONLINE ", "MASTER");
                SQL_RUN(" ALTER DATABASE SABA SET single_user", "MASTER");
                // This repair option needs the single-user mode set just before, and it may
                // discard data to reach consistency.
                SQL_RUN(" DBCC CHECKDB('SABA',repair_allow_data_loss)", "MASTER");
                SQL_RUN(" ALTER DATABASE SABA SET MULTI_USER", "MASTER");
                MessageBox.Show("با موفقیت انجام شد");
                App.Current.Shutdown();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }

        }
        public string Init_ConnectionSaba(string CAT)
        {
            string result = "Server = .\\IEBLS; Database= " + CAT + "; User Id=sa;Password=<password>;Persist Security Info=false;Integrated Security=false";
            try
            {
                return result;
            }
            catch (System.Exception ex)
            { throw new Exception(ex.Message); }
        }

        /// <summary>
        /// Behaves like the two-argument overload with the catalog fixed to SABA.
        /// </summary>
        public void SQL_RUN(string SQL)
        {
            try
            {
                using (SqlConnection cnn = new SqlConnection(Init_ConnectionSaba("SABA")))
                {
                    // Clearing all pools closes idle pooled connections, so earlier connections to
                    // SABA no longer hold it open while its state changes.
                    SqlConnection.ClearAllPools();
                    cnn.Open();
                    using (SqlCommand Cmd = cnn.CreateCommand())
                    {
                        Cmd.CommandType = CommandType.Text;
                        Cmd.CommandText = SQL;
                        // A zero timeout lets long operations such as the log rebuild and CHECKDB
                        // run without a time limit.
                        Cmd.CommandTimeout = 0;
                        Cmd.ExecuteNonQuery();
                    }
                    cnn.Close();
                }
            }
            catch (SqlException)
            {
                throw;
            }
        }
        public void SQL_RUN(string SQL, string CAT)
        {
            try
            {
                using (SqlConnection cnn = new SqlConnection(Init_ConnectionSaba(CAT)))
                {
                    SqlConnection.ClearAllPools();
                    cnn.Open();
                    using (SqlCommand Cmd = cnn.CreateCommand())
                    {
                        Cmd.CommandType = CommandType.Text;
                        Cmd.CommandText = SQL;
                        Cmd.CommandTimeout = 0;
                        Cmd.ExecuteNonQuery();
                    }
                    cnn.Close();
                }
            }
            catch (SqlException)
            {
                throw;
             }
        }

    }


}
