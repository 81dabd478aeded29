// A stand-in for the sign-in web service (AuthService): it signs users in against the users of
// the stand-in data, hands out tickets and keeps the users and their authorizations. Any call
// with a ticket it did not issue is answered as a rejected ticket: null, or -1 for an int.
using System;
using System.Data;

namespace EvnoFen.AuthWS
{
    public class AuthService
    {
        /// <summary>
        /// Timeout is never read here, so no call is cut short. A web service proxy
        /// (SoapHttpClientProtocol) takes it in milliseconds and ends a longer call with a
        /// WebException.
        /// </summary>
        public int Timeout;

        public string GetAuthorizationTicket(string userName, string password)
        {
            DataRow user = Store.Find("Users", "UserName", userName);
            if (user == null || user["UserPassword"].ToString() != password)
                return null;
            return Store.Issue((int)user["UserID"]);
        }

        public UserInformation GetUserInfo(string ticket)
        {
            DataRow user = Store.UserOf(ticket);
            return user == null ? null : ToUserInformation(user);
        }

        public int InsertUser(string ticket, UserInformation info)
        {
            if (Store.Rejected(ticket))
                return -1;
            DataRow user = Store.Table("Users").NewRow();
            user["UserID"] = Store.NextID("Users", "UserID");
            Write(info, user);
            Store.Table("Users").Rows.Add(user);
            Store.Save();
            return (int)user["UserID"];
        }

        public UserInformation UpdateUser(string ticket, UserInformation info)
        {
            if (Store.Rejected(ticket))
                return null;
            DataRow user = Store.Get("Users", "UserID", info.UserID);
            Write(info, user);
            Store.Save();
            return ToUserInformation(user);
        }

        public UserInformation ChangePassword(string ticket, UserInformation info)
        {
            if (Store.Rejected(ticket))
                return null;
            DataRow user = Store.Get("Users", "UserID", info.UserID);
            user["UserPassword"] = info.UserPassword;
            user["MustChangePassword"] = false;
            Store.Save();
            return ToUserInformation(user);
        }

        public DSUsersAuthorizations GetUsersAuth(string ticket)
        {
            if (Store.Rejected(ticket))
                return null;
            DSUsersAuthorizations ds = new DSUsersAuthorizations();
            ds.UsersAuthorizations.Merge(Store.Table("UsersAuthorizations"));
            ds.UsersEventAuthorizations.Merge(Store.Table("UsersEventAuthorizations"));
            return ds;
        }

        public int InsertUserAuthorization(string ticket, int userID, int kenID, int authLevelID)
        {
            return Insert(ticket, "UsersAuthorizations", "KenID", userID, kenID, authLevelID);
        }

        public object RemoveUserAuthorization(string ticket, int userID, int kenID, int authLevelID)
        {
            return Remove(ticket, "UsersAuthorizations", "KenID", userID, kenID, authLevelID);
        }

        public int InsertUserEventAuth(string ticket, int userID, int eventID, int authLevelID)
        {
            return Insert(ticket, "UsersEventAuthorizations", "EventID", userID, eventID, authLevelID);
        }

        public object RemoveUserEventAuth(string ticket, int userID, int eventID, int authLevelID)
        {
            return Remove(ticket, "UsersEventAuthorizations", "EventID", userID, eventID, authLevelID);
        }

        private static int Insert(string ticket, string table, string keyColumn, int userID, int key, int authLevelID)
        {
            if (Store.Rejected(ticket))
                return -1;
            DataRow row = Store.Table(table).NewRow();
            row["UserID"] = userID;
            row[keyColumn] = key;
            row["AuthLevelId"] = authLevelID;
            Store.Table(table).Rows.Add(row);
            Store.Save();
            return 1;
        }

        // Answers the number of authorizations removed.
        private static object Remove(string ticket, string table, string keyColumn, int userID, int key, int authLevelID)
        {
            if (Store.Rejected(ticket))
                return null;
            int removed = 0;
            foreach (DataRow row in Store.Table(table).Select())
                if ((int)row["UserID"] == userID && (int)row[keyColumn] == key && (int)row["AuthLevelId"] == authLevelID)
                {
                    row.Delete();
                    removed++;
                }
            Store.Save();
            return removed;
        }

        private static void Write(UserInformation info, DataRow user)
        {
            user["UserName"] = info.UserName;
            user["UserPassword"] = info.UserPassword;
            user["UserFullName"] = info.UserFullName;
            user["UserEmail"] = info.UserEmail;
            user["IsAdministrator"] = info.IsAdministrator;
            user["IsAccountLocked"] = info.IsAccountLocked;
            user["MustChangePassword"] = info.MustChangePassword;
        }

        private static UserInformation ToUserInformation(DataRow user)
        {
            UserInformation info = new UserInformation();
            info.UserID = (int)user["UserID"];
            info.UserName = user["UserName"].ToString();
            info.UserFullName = user["UserFullName"].ToString();
            info.UserEmail = user["UserEmail"].ToString();
            info.IsAdministrator = (bool)user["IsAdministrator"];
            info.IsAccountLocked = (bool)user["IsAccountLocked"];
            info.MustChangePassword = (bool)user["MustChangePassword"];
            return info;
        }
    }
}
