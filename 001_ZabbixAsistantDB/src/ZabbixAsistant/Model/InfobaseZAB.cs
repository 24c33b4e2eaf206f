/*
 * Reduces one information base's sessions to counts by application kind for monitoring. Each count
 * is a separate pass over Sessions, and the activity count takes its window from the stored
 * settings through DbTools.TimeOver.
 */
using System.Linq;
using ZabbixAsistantDB;
using ZabbixAsistantDB.Model;
using ZabbixAsistantDB.Model.Full;

namespace ZabbixAsistant.Model
{
    public class InfobaseZAB
    {
        /// <summary>
        /// Thin and fat clients match App_id exactly, other kinds by substring, and Reglaments
        /// matches a user name containing the lower-case text reg. Users sums the two exact
        /// matches, while ActiveUsers takes any App_id containing 1CV8 that was active within the
        /// window; a session with no Last_active_at is never counted as active.
        /// </summary>
        public InfobaseZAB(Infobase_Summary InputInfobase)
        {
            Infobase = InputInfobase.Infobase;
            Name = InputInfobase.Name;
            Sessions = InputInfobase.Sessions.Count();
            ThinClientSessions = InputInfobase.Sessions.Where(S => S.App_id == "1CV8C").Count();
            FatClientSessions = InputInfobase.Sessions.Where(S => S.App_id == "1CV8").Count();
            WebServiceSessions = InputInfobase.Sessions.Where(S => S.App_id.Contains("WSConnection")).Count();
            HTTPServiceSessions = InputInfobase.Sessions.Where(S => S.App_id.Contains("HTTPServiceConnection")).Count();
            BackgroundJobSessions = InputInfobase.Sessions.Where(S => S.App_id.Contains("BackgroundJob")).Count();
            COMSessions = InputInfobase.Sessions.Where(S => S.App_id.Contains("COMConnection")).Count();
            WebClientsSessions = InputInfobase.Sessions.Where(S => S.App_id.Contains("WebServerExtension")).Count();
            Reglaments = InputInfobase.Sessions.Where(S => S.User_name != null && S.User_name.Contains("reg")).Count();
            Users = (ThinClientSessions + FatClientSessions);
            // Example: with the setting at 60, a thin client idle for 90 minutes adds to Users but
            // not to ActiveUsers.
            ActiveUsers = InputInfobase.Sessions.Where(S => S.App_id.Contains("1CV8") && DbTools.TimeOver(S.Last_active_at, 60)).Count();
        }
        public string? Infobase { get; set; }
        public string? Name { get; set; }
        public int Sessions { get; set; }
        public int ThinClientSessions { get; set; }
        public int FatClientSessions { get; set; }
        public int WebServiceSessions { get; set; }
        public int HTTPServiceSessions { get; set; }
        public int BackgroundJobSessions { get; set; }
        public int COMSessions { get; set; }
        public int WebClientsSessions { get; set; }
        public int Users { get; set; }
        public int ActiveUsers { get; set; }
        public int Reglaments { get; set; }
    }
}
