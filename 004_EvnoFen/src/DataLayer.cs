/*
 * Wraps two SOAP service proxies behind methods that each return a DataLayerResult instead of
 * throwing. One proxy handles authentication, users and authorizations; the other handles regions,
 * kens, people and events. Login stores the user name and password and obtains a ticket. Each data
 * method passes that ticket, and when the service answers with null or -1 it fetches a fresh
 * ticket from the stored credentials and repeats the call once, reporting AuthenticationFailure if
 * the second answer is the same, so Login comes first. Exceptions are logged and mapped by
 * HandleException. Some methods return their dataset inside the result; others copy it into the
 * public Ds fields that callers read afterwards.
 */
using System;
using EvnoFen.DataWS;
using EvnoFen.AuthWS;
using System.Data;
using System.Collections;

namespace EvnoFen
{
    public class DataLayer
    {

        #region Fields
        /// <summary>
        /// Timeout for both service proxies, in milliseconds as the proxies' Timeout property
        /// expects: 180000 ms is three minutes per call.
        /// </summary>
        private const int c_wsTimeout = 180000;
        /// <summary>
        /// Holds the signed-in user; Login fills it from the auth service, and its UserName and
        /// UserPassword are the credentials GetAuthorizationTicket resends whenever a ticket must
        /// be renewed.
        /// </summary>
        public UserInformation CurrentUserInformation = new UserInformation();
        /// <summary>
        /// Ticket passed as the first argument to every service call; each GetAuthorizationTicket
        /// call replaces it, and it becomes null when fetching one throws.
        /// </summary>
        public string m_Ticket;
        /// <summary>
        /// These datasets are caches that the methods below clear and refill with Merge, so a
        /// reference a caller holds sees the reloaded rows; DsEvents differs, as GetEvents replaces
        /// the instance.
        /// </summary>
        public DSLookupTables DsLookupTables = new DSLookupTables();
        public DSKens DsKens = new DSKens();
        /// <summary>
        /// Left null until the first GetUsersAuthorizations, which creates it and gives its table a
        /// three-column primary key.
        /// </summary>
        public DSUsersAuthorizations DsUsersAuth;
        public DSPeople DsPeople = new DSPeople();
        public DSEvents DsEvents = new DSEvents();
        /// <summary>
        /// Proxy for the data service (regions, kens, people, events, lookups); m_WsAuth below
        /// serves login, users and authorizations.
        /// </summary>
        private WELTAREXDataService m_WsData = new WELTAREXDataService();
        private AuthService m_WsAuth = new AuthService();
        #endregion

        #region Constructors

        /// <summary>
        /// Starts with an anonymous user: UserID -1 and empty name, password and email, so a ticket
        /// renewal attempted before Login sends empty credentials.
        /// </summary>
        public DataLayer()
        {
            CurrentUserInformation.UserID = -1;
            CurrentUserInformation.UserEmail = string.Empty;
            CurrentUserInformation.UserFullName = string.Empty;
            CurrentUserInformation.UserName = string.Empty;
            CurrentUserInformation.UserPassword = string.Empty;
            CurrentUserInformation.MustChangePassword = false;

            // Both proxies get the same three-minute limit; a call that runs longer throws a
            // WebException, which HandleException turns into an UnknownFailure result.
            m_WsData.Timeout = c_wsTimeout;
            m_WsAuth.Timeout = c_wsTimeout;
        }

        #endregion 

        #region Login/Authentication/Authorization Methods

        /// <summary>
        /// Authenticates in two steps: get a ticket for the given credentials, then ask the auth
        /// service for the user behind that ticket. A failed ticket fetch is returned as is; a null
        /// user reply gives AuthenticationFailure; on success the service's copy of the user's
        /// details overwrites CurrentUserInformation.
        /// </summary>
        public DataLayerResult Login(string userName, string userPassword)
        {
            // Stored before the ticket request because GetAuthorizationTicket reads the
            // credentials from CurrentUserInformation rather than from parameters; they stay
            // stored even if the login then fails.
            CurrentUserInformation.UserName = userName;
            CurrentUserInformation.UserPassword = userPassword;

            DataLayerResult dataLayerResult = GetAuthorizationTicket();

            if (dataLayerResult.ResultType == DataLayerResultType.Success)
            {
                UserInformation userInformation;
                try
                {
                    // Uses the ticket just obtained; there is no renew-and-retry around this call,
                    // so any exception ends the login at once.
                    userInformation = m_WsAuth.GetUserInfo(m_Ticket);
                }
                catch (Exception ex)
                {
                    return HandleException(ex);
                }

                // A null reply makes Login fail with AuthenticationFailure even though m_Ticket
                // now holds a valid ticket.
                if (userInformation == null)
                    return new DataLayerResult(DataLayerResultType.AuthenticationFailure);

                // Seven fields are copied; UserPassword is not, so it keeps the value passed to
                // Login for later ticket renewals.
                CurrentUserInformation.UserID = userInformation.UserID;
                CurrentUserInformation.UserName = userInformation.UserName;
                CurrentUserInformation.UserFullName = userInformation.UserFullName;
                CurrentUserInformation.UserEmail = userInformation.UserEmail;
                CurrentUserInformation.IsAdministrator = userInformation.IsAdministrator;
                CurrentUserInformation.IsAccountLocked = userInformation.IsAccountLocked;
                CurrentUserInformation.MustChangePassword = userInformation.MustChangePassword;
                return new DataLayerResult(DataLayerResultType.Success);
            }
            else
            {
                return dataLayerResult;
            }

        }

        /// <summary>
        /// Requests a ticket with the stored credentials and keeps it in m_Ticket. Login calls it,
        /// and so does each data method whose first service reply is null or -1, which makes it the
        /// renewal step too. A null ticket gives AuthenticationFailure; an exception is logged and
        /// mapped through HandleException.
        /// </summary>
        private DataLayerResult GetAuthorizationTicket()
        {
            try
            {
                m_Ticket = m_WsAuth.GetAuthorizationTicket(CurrentUserInformation.UserName, CurrentUserInformation.UserPassword);
            }
            catch (Exception ex)
            {
                // Cleared so later calls pass null rather than a ticket left from an earlier
                // success.
                m_Ticket = null;
                return HandleException(ex);
            }

            // A null ticket is the refusal signal; any non-null ticket counts as Success.
            if (m_Ticket == null)
                return new DataLayerResult(DataLayerResultType.AuthenticationFailure);
            else
                return new DataLayerResult(DataLayerResultType.Success);
        }

        #endregion

        #region User Methods
        
        /// <summary>
        /// Adds a user and returns its new ID through userID. A reply of -1 triggers one ticket
        /// renewal and one retry, and a second -1 gives AuthenticationFailure. Example: the first
        /// call returns -1, renewal succeeds, the retry returns 42, so userID is 42 and the result
        /// is Success.
        /// </summary>
        public DataLayerResult InsertUser(ref int userID, UserInformation newUserInfo)
        {
            try
            {
                userID = m_WsAuth.InsertUser(m_Ticket, newUserInfo);
                if (userID == -1)
                {
                    // If renewal itself fails, its result (AuthenticationFailure or an exception's
                    // mapped type) is returned instead, and userID stays -1 from the first call.
                    DataLayerResult dataLayerResult = GetAuthorizationTicket();

                    if (dataLayerResult.ResultType != DataLayerResultType.Success)
                        return dataLayerResult;

                    userID = m_WsAuth.InsertUser(m_Ticket, newUserInfo);
                    if (userID == -1)
                        return new DataLayerResult(DataLayerResultType.AuthenticationFailure);
                }
            }
            catch (Exception ex)
            {
                return HandleException(ex);
            }

            return new DataLayerResult(DataLayerResultType.Success);
        }


        /// <summary>
        /// Same renew-and-retry shape with null as the signal; the returned UserInformation is only
        /// tested for null and then dropped.
        /// </summary>
        public DataLayerResult UpdateUser(UserInformation updatedUserInfo)
        {
            try
            {
                UserInformation result = m_WsAuth.UpdateUser(m_Ticket, updatedUserInfo);
                if (result == null)
                {
                    DataLayerResult dataLayerResult = GetAuthorizationTicket();

                    if (dataLayerResult.ResultType != DataLayerResultType.Success)
                        return dataLayerResult;

                    result = m_WsAuth.UpdateUser(m_Ticket, updatedUserInfo);
                    if (result == null)
                        return new DataLayerResult(DataLayerResultType.AuthenticationFailure);
                }
            }
            catch (Exception ex)
            {
                return HandleException(ex);
            }

            return new DataLayerResult(DataLayerResultType.Success);

        }

        /// <summary>
        /// Sends the password change with the same null-triggered renewal and retry; this method
        /// does not touch CurrentUserInformation, so later renewals use whatever password it holds.
        /// </summary>
        public DataLayerResult ChangePassword(UserInformation updatedUserInfo)
        {
            try
            {
                UserInformation result = m_WsAuth.ChangePassword(m_Ticket, updatedUserInfo);
                if (result == null)
                {
                    DataLayerResult dataLayerResult = GetAuthorizationTicket();

                    if (dataLayerResult.ResultType != DataLayerResultType.Success)
                        return dataLayerResult;
                    
                    result = m_WsAuth.ChangePassword(m_Ticket, updatedUserInfo);
                    if (result == null)
                        return new DataLayerResult(DataLayerResultType.AuthenticationFailure);
                }
            }
            catch (Exception ex)
            {
                return HandleException(ex);
            }

            return new DataLayerResult(DataLayerResultType.Success);
        }

        /// <summary>
        /// Reloads the user-to-ken authorization rows into DsUsersAuth. The fetched dataset stays
        /// in a local until both attempts are done, so on any failure the cached rows stay as they
        /// were; only after success is the cache cleared and refilled.
        /// </summary>
        public DataLayerResult GetUsersAuthorizations()
        {
            DSUsersAuthorizations dsUsersAuth;
            
            if (DsUsersAuth == null)
            {
                DsUsersAuth = new DSUsersAuthorizations();
                // The final true makes the (AuthLevelId, UserID, KenID) triple the table's primary
                // key, so each combination can appear only once and rows can be found by it.
                DsUsersAuth.UsersAuthorizations.Constraints.Add("PK_UsersAuth", new DataColumn[] { DsUsersAuth.UsersAuthorizations.AuthLevelIdColumn, DsUsersAuth.UsersAuthorizations.UserIDColumn, DsUsersAuth.UsersAuthorizations.KenIDColumn }, true);
            }

            try
            {
                // The reply goes into the local dsUsersAuth, not the field DsUsersAuth; the two
                // names differ only by letter case.
                dsUsersAuth = m_WsAuth.GetUsersAuth(m_Ticket);
                if (dsUsersAuth == null)
                {
                    DataLayerResult dataLayerResult = GetAuthorizationTicket();

                    if (dataLayerResult.ResultType != DataLayerResultType.Success)
                        return dataLayerResult;
      
                    dsUsersAuth = m_WsAuth.GetUsersAuth(m_Ticket);
                    if (dsUsersAuth == null)
                        return new DataLayerResult(DataLayerResultType.AuthenticationFailure);
                }
            }
            catch (Exception ex)
            {
                return HandleException(ex);
            }
            // Clear removes rows but keeps the key added above; Merge then copies the received
            // rows into the same DsUsersAuth instance.
            DsUsersAuth.Clear();
            DsUsersAuth.Merge(dsUsersAuth);
                
            return new DataLayerResult(DataLayerResultType.Success);
        }

        /// <summary>
        /// Removes one user, ken and level authorization. The reply is typed object and only
        /// checked against null, so any non-null value counts as success.
        /// </summary>
        public DataLayerResult RemoveUserAuthorization(int UserId, int KenId, int AuthLevelId)
        { 
            try
            {
                object result = m_WsAuth.RemoveUserAuthorization(m_Ticket ,UserId , KenId , AuthLevelId );
                if (result == null)
                {
                    DataLayerResult dataLayerResult = GetAuthorizationTicket();

                    if (dataLayerResult.ResultType != DataLayerResultType.Success)
                        return dataLayerResult;

                    result = m_WsAuth.RemoveUserAuthorization(m_Ticket, UserId , KenId , AuthLevelId );
                    if (result == null)
                        return new DataLayerResult(DataLayerResultType.AuthenticationFailure);
                }
            }
            catch (Exception ex)
            {
                return HandleException(ex);
            }

            return new DataLayerResult(DataLayerResultType.Success);
        }

        /// <summary>
        /// Counterpart of RemoveUserAuthorization: only -1 triggers the renewal, so any other
        /// number, zero included, is success.
        /// </summary>
        public DataLayerResult InsertUserAuthorization(int UserId, int KenId, int AuthLevelId)
        {
            try
            {

                int result = m_WsAuth.InsertUserAuthorization(m_Ticket, UserId , KenId , AuthLevelId );
                if (result == -1)
                {

                    DataLayerResult dataLayerResult = GetAuthorizationTicket();

                    if (dataLayerResult.ResultType != DataLayerResultType.Success)
                        return dataLayerResult;

                    result = m_WsAuth.InsertUserAuthorization(m_Ticket, UserId , KenId , AuthLevelId );
                    if (result == -1)
                        return new DataLayerResult(DataLayerResultType.AuthenticationFailure);
                }
            }
            catch (Exception ex)
            {
                return HandleException(ex);
            }

            return new DataLayerResult(DataLayerResultType.Success);
        }

        /// <summary>
        /// Like RemoveUserAuthorization but keyed by event instead of ken; a null reply leads to
        /// one renewal and retry.
        /// </summary>
        public DataLayerResult RemoveUserEventAuth(int UserId, int EventId, int AuthLevelId)
        {
            try
            {
                object result = m_WsAuth.RemoveUserEventAuth(m_Ticket, UserId, EventId, AuthLevelId);
                if (result == null)
                {
                    DataLayerResult dataLayerResult = GetAuthorizationTicket();

                    if (dataLayerResult.ResultType != DataLayerResultType.Success)
                        return dataLayerResult;

                    result = m_WsAuth.RemoveUserEventAuth(m_Ticket, UserId, EventId, AuthLevelId);
                    if (result == null)
                        return new DataLayerResult(DataLayerResultType.AuthenticationFailure);
                }
            }
            catch (Exception ex)
            {
                return HandleException(ex);
            }

            return new DataLayerResult(DataLayerResultType.Success);
        }

        /// <summary>
        /// Event counterpart of InsertUserAuthorization, with -1 as the renewal signal.
        /// </summary>
        public DataLayerResult InsertUserEventAuth(int UserId, int EventId, int AuthLevelId)
        {
            try
            {

                int result = m_WsAuth.InsertUserEventAuth(m_Ticket, UserId, EventId, AuthLevelId);
                if (result == -1)
                {

                    DataLayerResult dataLayerResult = GetAuthorizationTicket();

                    if (dataLayerResult.ResultType != DataLayerResultType.Success)
                        return dataLayerResult;

                    result = m_WsAuth.InsertUserEventAuth(m_Ticket, UserId, EventId, AuthLevelId);
                    if (result == -1)
                        return new DataLayerResult(DataLayerResultType.AuthenticationFailure);
                }
            }
            catch (Exception ex)
            {
                return HandleException(ex);
            }

            return new DataLayerResult(DataLayerResultType.Success);
        }

        #endregion

        #region Ken/Region/Layer Methods

        /// <summary>
        /// Loads region and ken rows and links them into Region and Ken objects obtained from
        /// DBObjectsObserver. Regions are handled first because the ken loop only looks regions up
        /// by ID. The returned result carries the region list; the KensByUser and Kens tables are
        /// also copied into the DsKens cache.
        /// </summary>
        public DataLayerResult MakeKensRegionObjects()
        {
            DSKens dsKens;

            #region Getting Data

            try
            {
                // First attempt with the current ticket; a null reply leads to one renewal and
                // retry.
                dsKens = m_WsData.GetKensAndRegions(m_Ticket);
                if (dsKens == null)
                {
                    DataLayerResult dataLayerResult = GetAuthorizationTicket();

                    if (dataLayerResult.ResultType != DataLayerResultType.Success)
                        return dataLayerResult;

                    dsKens = m_WsData.GetKensAndRegions(m_Ticket);
                    if (dsKens == null)
                        return new DataLayerResult(DataLayerResultType.AuthenticationFailure);

                }
            }
            catch (Exception ex)
            {
                return HandleException(ex);
            }

            #endregion

            #region Building Result

            // Regions are collected in an untyped ArrayList, which becomes the data of the
            // returned result.
            ArrayList regionsArray = new ArrayList();
            Region region;

            // Each RegionsByUser row adds one entry to regionsArray; the RegionID and the row
            // itself are passed to GetDBObject as an argument array.
            foreach (DSKens.RegionsByUserRow dr in dsKens.RegionsByUser.Rows)
            {
                region = (Region)(DBObjectsObserver.Instance().GetDBObject(typeof(Region), Convert.ToInt32(dr["RegionID"]), new object[] { Convert.ToInt32(dr["RegionID"]), dr }));
                regionsArray.Add(region);
            }

            Ken ken;
            foreach (DSKens.KensByUserRow dr in dsKens.KensByUser.Rows)
            {
                // This lookup passes no argument array; when it yields null the ken row is skipped
                // and that ken is attached to no region.
                region = (Region)(DBObjectsObserver.Instance().GetDBObject(typeof(Region), Convert.ToInt32(dr["RegionId"])));
                if (region != null)
                {
                    // Ken objects are fetched with the same ID-plus-row arguments and added to
                    // their region; a null ken is skipped.
                    ken = (Ken)(DBObjectsObserver.Instance().GetDBObject(typeof(Ken), Convert.ToInt32(dr["KenID"]), new object[] { Convert.ToInt32(dr["KenID"]), dr }));
                    if (ken != null)
                    {
                        region.AddKen(ken);
                    }
                }
            }

            // Only the two ken tables are refreshed in DsKens; RegionsByUser is not copied into
            // the cache, so regions reach callers only through the returned list.
            DsKens.KensByUser.Clear();
            DsKens.KensByUser.Merge(dsKens.KensByUser);
            DsKens.Kens.Clear();
            DsKens.Kens.Merge(dsKens.Kens);

            #endregion

            return new DataLayerResult(DataLayerResultType.Success, regionsArray);
        }

        #endregion

        #region People Methods

        /// <summary>
        /// Returns the people of one ken inside the result without touching DsPeople; the overload
        /// below stores them in the cache instead.
        /// </summary>
        public DataLayerResult GetPeople(int kenID)
        {
            DSPeople dsPeople;

            try
            {
                dsPeople = m_WsData.GetPeople(m_Ticket, kenID);
                if (dsPeople == null)
                {
                    DataLayerResult dataLayerResult = GetAuthorizationTicket();

                    if (dataLayerResult.ResultType != DataLayerResultType.Success)
                        return dataLayerResult;

                    dsPeople = m_WsData.GetPeople(m_Ticket, kenID);
                    if (dsPeople == null)
                        return new DataLayerResult(DataLayerResultType.AuthenticationFailure);

                }
            }
            catch (Exception ex)
            {
                return HandleException(ex);
            }

            return new DataLayerResult(DataLayerResultType.Success, dsPeople);
        }

        /// <summary>
        /// Fetches the same data as the one-argument overload but merges it into DsPeople and
        /// returns a result with no data.
        /// </summary>
        public DataLayerResult GetPeople(int kenID, bool clearData)
        {
            DSPeople dsPeople;

            try
            {
                dsPeople = m_WsData.GetPeople(m_Ticket, kenID);
                if (dsPeople == null)
                {
                    DataLayerResult dataLayerResult = GetAuthorizationTicket();

                    if (dataLayerResult.ResultType != DataLayerResultType.Success)
                        return dataLayerResult;

                    dsPeople = m_WsData.GetPeople(m_Ticket, kenID);
                    if (dsPeople == null)
                        return new DataLayerResult(DataLayerResultType.AuthenticationFailure);
                }
            }
            catch (Exception ex)
            {
                return HandleException(ex);
            }
            // With clearData false the new rows are merged with those already cached, so several
            // kens can be gathered in one table; when true only the People table is emptied first.
            if (clearData)
            {
                DsPeople.People.Clear();
            }
            // Merge adds the fetched rows to the existing DsPeople instance, so references callers
            // hold see the new data.
            DsPeople.Merge(dsPeople);
            return new DataLayerResult(DataLayerResultType.Success);
        }

        /// <summary>
        /// Sends a dataset of changed people; the returned dataset is only tested for null and is
        /// not merged back into DsPeople or ds.
        /// </summary>
        public DataLayerResult UpdatePeople(DSPeople ds)
        {
            try
            {
                DSPeople updatedDsPeople = m_WsData.UpdatePeople(m_Ticket, ds);
                if (updatedDsPeople == null)
                {
                    DataLayerResult dataLayerResult = GetAuthorizationTicket();

                    if (dataLayerResult.ResultType != DataLayerResultType.Success)
                        return dataLayerResult;

                    updatedDsPeople = m_WsData.UpdatePeople(m_Ticket, ds);
                    if (updatedDsPeople == null)
                        return new DataLayerResult(DataLayerResultType.AuthenticationFailure);
                }
            }
            catch (Exception ex)
            {
                return HandleException(ex);
            }

            return new DataLayerResult(DataLayerResultType.Success);
        }

        /// <summary>
        /// Same as UpdatePeople but for new rows; the service's returned dataset is discarded after
        /// the null check.
        /// </summary>
        public DataLayerResult InsertPeople(DSPeople ds)
        {
            try
            {
                DSPeople addedDsPeople = m_WsData.InsertPeople(m_Ticket, ds);
                if (addedDsPeople == null)
                {
                    DataLayerResult dataLayerResult = GetAuthorizationTicket();

                    if (dataLayerResult.ResultType != DataLayerResultType.Success)
                        return dataLayerResult;

                    addedDsPeople = m_WsData.InsertPeople(m_Ticket, ds);
                    if (addedDsPeople == null)
                        return new DataLayerResult(DataLayerResultType.AuthenticationFailure);
                }
            }
            catch (Exception ex)
            {
                return HandleException(ex);
            }

            return new DataLayerResult(DataLayerResultType.Success);
        }

        #endregion 

        #region Lookup Tables Methods

        /// <summary>
        /// Reloads the lookup dataset into DsLookupTables after a successful fetch; on failure the
        /// cached tables are left untouched.
        /// </summary>
        public DataLayerResult GetLookUpTables()
        {
            DSLookupTables dsLookupTables;

            try
            {
                dsLookupTables = m_WsData.GetLookupTables(m_Ticket);
                if (dsLookupTables == null)
                {
                    DataLayerResult dataLayerResult = GetAuthorizationTicket();

                    if (dataLayerResult.ResultType != DataLayerResultType.Success)
                        return dataLayerResult;

                    dsLookupTables = m_WsData.GetLookupTables(m_Ticket);
                    if (dsLookupTables == null)
                        return new DataLayerResult(DataLayerResultType.AuthenticationFailure);
                }
            }
            catch (Exception ex)
            {
                return HandleException(ex);
            }

            // Only Users, Layer and Cities are emptied before the merge; any other table in the
            // dataset is merged into without clearing.
            DsLookupTables.Users.Clear();
            DsLookupTables.Layer.Clear();
            DsLookupTables.Cities.Clear();
            DsLookupTables.Merge(dsLookupTables);

            return new DataLayerResult(DataLayerResultType.Success);
        }

        #endregion 

        #region People Check Methods

        /// <summary>
        /// Looks a person up by IsraelID and returns the service's text through PeopleDetails.
        /// </summary>
        public DataLayerResult CheckPeopleExist(ref string PeopleDetails, string IsraelID)
        {
            try
            {
                PeopleDetails = m_WsData.CheckPeopleExist(m_Ticket, IsraelID);
                // Only null triggers the renewal, so any non-null string, whatever its content, is
                // treated as a successful answer.
                if (PeopleDetails == null)
                {
                    DataLayerResult dataLayerResult = GetAuthorizationTicket();

                    if (dataLayerResult.ResultType != DataLayerResultType.Success)
                        return dataLayerResult;

                    PeopleDetails = m_WsData.CheckPeopleExist(m_Ticket, IsraelID);
                    if (PeopleDetails == null)
                        return new DataLayerResult(DataLayerResultType.AuthenticationFailure);
                }
            }
            catch (Exception ex)
            {
                return HandleException(ex);
            }

            return new DataLayerResult(DataLayerResultType.Success);
        }

        #endregion

        #region Ken Methods
        
        /// <summary>
        /// Creates a ken under regionId and returns its ID through KenID; -1 is the renewal signal,
        /// so the caller never gets Success together with KenID -1.
        /// </summary>
        public DataLayerResult InsertKen(ref int KenID , string kenName , int regionId)
        {
            try
            {
                KenID = m_WsData.InsertKen(m_Ticket  , kenName , regionId);
                if (KenID == -1)
                {
                    DataLayerResult dataLayerResult = GetAuthorizationTicket();

                    if (dataLayerResult.ResultType != DataLayerResultType.Success)
                        return dataLayerResult;

                    KenID = m_WsData.InsertKen(m_Ticket, kenName , regionId );
                    if (KenID == -1)
                        return new DataLayerResult(DataLayerResultType.AuthenticationFailure);
                }
            }
            catch (Exception ex)
            {
                return HandleException(ex);
            }

            return new DataLayerResult(DataLayerResultType.Success);
        }
        #endregion Ken Methods

        #region Event Methods

        /// <summary>
        /// Returns one event's dataset inside the result; nothing is cached.
        /// </summary>
        public DataLayerResult GetOneEvent(int EventID)
        {
            DSEvents ds;
            try
            {
                ds = m_WsData.GetOneEvent(m_Ticket, EventID);
                if (ds == null)
                {
                    DataLayerResult dataLayerResult = GetAuthorizationTicket();

                    if (dataLayerResult.ResultType != DataLayerResultType.Success)
                        return dataLayerResult;

                    ds = m_WsData.GetOneEvent(m_Ticket, EventID);
                    if (ds == null)
                        return new DataLayerResult(DataLayerResultType.AuthenticationFailure);

                }
            }
            catch (Exception ex)
            {
                return HandleException(ex);
            }

            return new DataLayerResult(DataLayerResultType.Success, ds);
        }

        /// <summary>
        /// Passes IsIncludeClosedEvents through to the service and both returns the dataset and
        /// stores it in DsEvents.
        /// </summary>
        public DataLayerResult GetEvents(bool IsIncludeClosedEvents)
        {
            DSEvents ds;
            try
            {
                ds = m_WsData.GetEvents(m_Ticket, IsIncludeClosedEvents);
                if (ds == null)
                {
                    DataLayerResult dataLayerResult = GetAuthorizationTicket();

                    if (dataLayerResult.ResultType != DataLayerResultType.Success)
                        return dataLayerResult;

                    ds = m_WsData.GetEvents(m_Ticket, IsIncludeClosedEvents);
                    if (ds == null)
                        return new DataLayerResult(DataLayerResultType.AuthenticationFailure);

                }
            }
            catch (Exception ex)
            {
                return HandleException(ex);
            }
            // Assigns the new dataset rather than merging, so a reference to the previous DsEvents
            // taken by a caller keeps the old data.
            DsEvents = ds;
            return new DataLayerResult(DataLayerResultType.Success, ds);
        }
        /// <summary>
        /// Creates an event and returns its ID through EventID. The layer, region and ken
        /// selections arrive as Hashtables whose values are Layer, Region and Ken objects; their
        /// IDs are flattened into comma lists for the service.
        /// </summary>
        public DataLayerResult InsertEvent(ref int EventID,
            string EventName, 
            DateTime StartDate, 
            DateTime EndDate,
            DateTime RegistrationEndDate,
            string EventComments,
            decimal Price, 
            decimal MemPrice,
            decimal BroPrice,
            bool IsAfterEndRegistrationStillOpen,
            bool IsSwimming,
            Hashtable Layers,
            Hashtable Regions,
            Hashtable Kens)
        {
            try
            {
                // Every ID is followed by a comma, so each list ends in one: layers with IDs 3 and
                // 7 give "3,7," and an empty table gives "". Hashtable order is not defined, so
                // the order of IDs in a list can vary.
                string layers = "";
                string regions = "";
                string kens = "";
                foreach (Layer l in Layers.Values)
                {
                    layers += l.LayerID + ",";
                }
                foreach (Region R in Regions.Values)
                {
                    regions += R.RegionID + ",";
                }
                foreach (Ken k in Kens.Values)
                {
                    kens += k.KenId + ",";
                }
                // The lists are built once before the first call and reused unchanged for the
                // retry.
                EventID = m_WsData.InsertEvent(m_Ticket, EventName, StartDate, EndDate, RegistrationEndDate, EventComments, Price, MemPrice, BroPrice, IsAfterEndRegistrationStillOpen, IsSwimming, layers  , regions , kens);
                if (EventID == -1)
                {
                    DataLayerResult dataLayerResult = GetAuthorizationTicket();

                    if (dataLayerResult.ResultType != DataLayerResultType.Success)
                        return dataLayerResult;

                    EventID = m_WsData.InsertEvent(m_Ticket, EventName, StartDate, EndDate, RegistrationEndDate, EventComments, Price, MemPrice, BroPrice, IsAfterEndRegistrationStillOpen, IsSwimming, layers, regions , kens );
                    if (EventID == -1)
                        return new DataLayerResult(DataLayerResultType.AuthenticationFailure);
                }
            }
            catch (Exception ex)
            {
                return HandleException(ex);
            }

            return new DataLayerResult(DataLayerResultType.Success);
        }

        /// <summary>
        /// Returns the people registered to an event inside the result; GetAllPeopleInEvent below
        /// calls a separate service method with the same shape.
        /// </summary>
        public DataLayerResult GetPeopleInEvent(int eventID)
        {
            DSPeopleInEvent ds;
            try
            {
                ds = m_WsData.GetPeopleInEvent(m_Ticket, eventID);
                if (ds == null)
                {
                    DataLayerResult dataLayerResult = GetAuthorizationTicket();

                    if (dataLayerResult.ResultType != DataLayerResultType.Success)
                        return dataLayerResult;

                    ds = m_WsData.GetPeopleInEvent(m_Ticket, eventID);
                    if (ds == null)
                        return new DataLayerResult(DataLayerResultType.AuthenticationFailure);

                }
            }
            catch (Exception ex)
            {
                return HandleException(ex);
            }

            return new DataLayerResult(DataLayerResultType.Success, ds);
        }

        public DataLayerResult GetAllPeopleInEvent(int eventID)
        {
            DSPeopleInEvent ds;
            try
            {
                ds = m_WsData.GetAllPeopleInEvent(m_Ticket, eventID);
                if (ds == null)
                {
                    DataLayerResult dataLayerResult = GetAuthorizationTicket();

                    if (dataLayerResult.ResultType != DataLayerResultType.Success)
                        return dataLayerResult;

                    ds = m_WsData.GetAllPeopleInEvent(m_Ticket, eventID);
                    if (ds == null)
                        return new DataLayerResult(DataLayerResultType.AuthenticationFailure);

                }
            }
            catch (Exception ex)
            {
                return HandleException(ex);
            }

            return new DataLayerResult(DataLayerResultType.Success, ds);
        }
        /// <summary>
        /// Returns the event registrations of one person, looked up by IsraelID, inside the result.
        /// </summary>
        public DataLayerResult GetEventRegistrationByPeople(string IsraelID)
        {
            DSEventByPeople ds;

            try
            {
                ds = m_WsData.GetEventRegistrationByPeople(m_Ticket, IsraelID);
                if (ds == null)
                {
                    DataLayerResult dataLayerResult = GetAuthorizationTicket();

                    if (dataLayerResult.ResultType != DataLayerResultType.Success)
                        return dataLayerResult;

                    ds = m_WsData.GetEventRegistrationByPeople(m_Ticket, IsraelID);
                    if (ds == null)
                        return new DataLayerResult(DataLayerResultType.AuthenticationFailure);

                }
            }
            catch (Exception ex)
            {
                return HandleException(ex);
            }

            return new DataLayerResult(DataLayerResultType.Success, ds);
        }
        /// <summary>
        /// Deletes one registration by its PeopleInEventID; the returned dataset is only tested for
        /// null and then dropped.
        /// </summary>
        public DataLayerResult DeleteEventRegistration(int PeopleInEventID)
        {
            try
            {
                DSEventByPeople ds = m_WsData.DeleteEventRegistrationByPeople(m_Ticket, PeopleInEventID );
                if (ds == null)
                {
                    DataLayerResult dataLayerResult = GetAuthorizationTicket();

                    if (dataLayerResult.ResultType != DataLayerResultType.Success)
                        return dataLayerResult;

                    ds = m_WsData.DeleteEventRegistrationByPeople(m_Ticket, PeopleInEventID );
                    if (ds == null)
                        return new DataLayerResult(DataLayerResultType.AuthenticationFailure);

                }
            }
            catch (Exception ex)
            {
                return HandleException(ex);
            }
            return new DataLayerResult(DataLayerResultType.Success);
        }
       
        /// <summary>
        /// Sends edited registrations; the returned dataset only serves the null check.
        /// </summary>
        public DataLayerResult UpdateEventRegistartionByPeople(DSEventByPeople ds)
        {
            try
            {
                DSEventByPeople dsUpdated = m_WsData.UpdateEventRegistrationByPeople(m_Ticket, ds);
                if (dsUpdated == null)
                {
                    DataLayerResult dataLayerResult = GetAuthorizationTicket();

                    if (dataLayerResult.ResultType != DataLayerResultType.Success)
                        return dataLayerResult;

                    dsUpdated = m_WsData.UpdateEventRegistrationByPeople(m_Ticket, ds);
                    if (dsUpdated == null)
                        return new DataLayerResult(DataLayerResultType.AuthenticationFailure);
                }
            }
            catch (Exception ex)
            {
                return HandleException(ex);
            }

            return new DataLayerResult(DataLayerResultType.Success);
        }

        /// <summary>
        /// Registers every row of People to one event with a shared price, payment type, status and
        /// comments, and returns the service's reply through LastPeopleInEventID.
        /// </summary>
        public DataLayerResult InsertPeopleToEvent(ref int LastPeopleInEventID, DataTable People, int EventId, decimal Price, int PaymentType, int StatusId, DateTime StatusUpdateDate, string Comments, bool IsStillProblem)
        {
            try
            {
                // IDs are read from the column named by the literal below; a table without that
                // column makes the indexer throw, which the catch turns into a failure result.
                // Example: rows holding 111 and 222 give "111,222,".
                string PeopleIDs = "";
                foreach (DataRow item in People.Rows)
                {
                    PeopleIDs += item["תעודת זהות"].ToString() + ",";
                }

                // Sent as one batch; -1 triggers the renewal, and the same ID string is reused for
                // the retry.
                LastPeopleInEventID = m_WsData.InsertPeopleToEvent(m_Ticket, PeopleIDs, EventId, Price, PaymentType, StatusId, StatusUpdateDate, Comments, IsStillProblem);
                if (LastPeopleInEventID == -1)
                {
                    DataLayerResult dataLayerResult = GetAuthorizationTicket();

                    if (dataLayerResult.ResultType != DataLayerResultType.Success)
                        return dataLayerResult;

                    LastPeopleInEventID = m_WsData.InsertPeopleToEvent(m_Ticket, PeopleIDs, EventId, Price, PaymentType, StatusId, StatusUpdateDate, Comments, IsStillProblem);
                    if (LastPeopleInEventID == -1)
                        return new DataLayerResult(DataLayerResultType.AuthenticationFailure);
                }
            }
            catch (Exception ex)
            {
                return HandleException(ex);
            }

            return new DataLayerResult(DataLayerResultType.Success);
        }
        /// <summary>
        /// Searches people by IsraelId and partial name and returns the matches inside the result
        /// without caching them.
        /// </summary>
        public DataLayerResult FindPeople(string IsraelId, string PartialName)
        {
            DSPeople ds;
            try
            {
                ds = m_WsData.FindPeople(m_Ticket, IsraelId, PartialName);
                if (ds == null)
                {
                    DataLayerResult dataLayerResult = GetAuthorizationTicket();

                    if (dataLayerResult.ResultType != DataLayerResultType.Success)
                        return dataLayerResult;

                    ds = m_WsData.FindPeople(m_Ticket, IsraelId, PartialName);
                    if (ds == null)
                        return new DataLayerResult(DataLayerResultType.AuthenticationFailure);

                }
            }
            catch (Exception ex)
            {
                return HandleException(ex);
            }

            return new DataLayerResult(DataLayerResultType.Success, ds);

        }
        /// <summary>
        /// IsraelIds is passed to the service as one string; the untyped DataSet reply is returned
        /// inside the result.
        /// </summary>
        public DataLayerResult GetPeopleNames(string IsraelIds)
        {
            DataSet ds;
            try
            {
                ds = m_WsData.GetPeopleNames(m_Ticket, IsraelIds);
                if (ds == null)
                {
                    DataLayerResult dataLayerResult = GetAuthorizationTicket();

                    if (dataLayerResult.ResultType != DataLayerResultType.Success)
                        return dataLayerResult;

                    ds = m_WsData.GetPeopleNames(m_Ticket, IsraelIds);
                    if (ds == null)
                        return new DataLayerResult(DataLayerResultType.AuthenticationFailure);

                }
            }
            catch (Exception ex)
            {
                return HandleException(ex);
            }

            return new DataLayerResult(DataLayerResultType.Success, ds);


        }

        /// <summary>
        /// Updates an event with the same arguments as InsertEvent plus its ID; the selections are
        /// flattened the same way, trailing commas included.
        /// </summary>
        public DataLayerResult UpdateEvent(int EventID,
                    string EventName,
                    DateTime StartDate,
                    DateTime EndDate,
                    DateTime RegistrationEndDate,
                    string EventComments,
                    decimal Price,
                    decimal MemPrice,
                    decimal BroPrice,
                    bool IsAfterEndRegistrationStillOpen, 
                    bool IsSwimming,
                    Hashtable Layers,
                    Hashtable Regions,
                    Hashtable Kens)
        {
            try
            {
                string layers = "";
                string regions = "";
                string kens = "";
                foreach (Layer l in Layers.Values)
                {
                    layers += l.LayerID + ",";
                }
                foreach (Region R in Regions.Values)
                {
                    regions += R.RegionID + ",";
                }
                foreach (Ken k in Kens.Values)
                {
                    kens += k.KenId + ",";
                }
                int result;

                // The service's number is used only as the -1 renewal signal; any other value is
                // Success.
                result  = m_WsData.UpdateEvent(m_Ticket, EventID, EventName, StartDate, EndDate, RegistrationEndDate, EventComments, Price, MemPrice,BroPrice , IsAfterEndRegistrationStillOpen, IsSwimming, layers , regions  , kens );

                if (result == -1)
                {
                    DataLayerResult dataLayerResult = GetAuthorizationTicket();

                    if (dataLayerResult.ResultType != DataLayerResultType.Success)
                        return dataLayerResult;

                    result = m_WsData.UpdateEvent(m_Ticket, EventID, EventName, StartDate, EndDate, RegistrationEndDate, EventComments, Price, MemPrice, BroPrice, IsAfterEndRegistrationStillOpen, IsSwimming, layers, regions , kens );
                    if (result == -1)
                        return new DataLayerResult(DataLayerResultType.AuthenticationFailure);
                }
            }
            catch (Exception ex)
            {
                return HandleException(ex);
            }

            return new DataLayerResult(DataLayerResultType.Success);
        }
        /// <summary>
        /// Deletes an event, sending its ID as a string. Beyond the usual null check, the reply
        /// must convert to 1 for Success; any other number gives UnknownFailure, and a reply that
        /// cannot convert throws into the catch.
        /// </summary>
        public DataLayerResult DeleteEvent(int EventID)
        {
            try
            {
                object result;

                // Example: EventID 15 is sent as "15".
                result = m_WsData.DeleteEvent(m_Ticket, Convert.ToString(EventID));
                if (result == null)
                {
                    DataLayerResult dataLayerResult = GetAuthorizationTicket();

                    if (dataLayerResult.ResultType != DataLayerResultType.Success)
                        return dataLayerResult;

                    result = m_WsData.DeleteEvent(m_Ticket, Convert.ToString(EventID));
                    if (result == null)
                        return new DataLayerResult(DataLayerResultType.AuthenticationFailure);
                }
                // Example: a reply of 1 gives Success, a reply of 0 gives UnknownFailure.
                if (Convert.ToInt32(result) == 1)
                    return new DataLayerResult(DataLayerResultType.Success);
                else
                    return new DataLayerResult(DataLayerResultType.UnknownFailure);

            }
            catch (Exception ex)
            {
                return HandleException(ex);
            }

        }
        #endregion 

        #region Handle Errors Methods
        /// <summary>
        /// Logs the message and stack trace, then maps the exception to a result carrying its
        /// message. Only a SoapException gives ServiceFailure; a WebException, such as a timeout or
        /// an unreachable server, and every other exception give UnknownFailure.
        /// </summary>
        private DataLayerResult HandleException(Exception ex)
        {
            LogError.Write(ex.Message + Environment.NewLine + ex.StackTrace);

            if (ex is System.Net.WebException)                                      
                return new DataLayerResult(DataLayerResultType.UnknownFailure, ex.Message);
            else if (ex is System.Web.Services.Protocols.SoapException)
                return new DataLayerResult(DataLayerResultType.ServiceFailure, ex.Message);
            else
                return new DataLayerResult(DataLayerResultType.UnknownFailure, ex.Message);
        }

        /// <summary>
        /// Turns a failure's ErrorMessage into text for the user: a message containing "unique key"
        /// maps to one fixed text, and every other message maps to a general one.
        /// </summary>
        public string TranslateErrorMessage(DataLayerResult dlr)
        {
            // Lowercasing first makes the match case-insensitive, so "UNIQUE KEY" and "Unique Key"
            // both match.
            if (dlr.ErrorMessage.ToLower().Contains("unique key"))
            {
                return "אובייקט קיים כבר במערכת.";
            }
            
            //default
            return "שגיאה כללית.";
        }
        #endregion Handle Errors Methods
    }
}
