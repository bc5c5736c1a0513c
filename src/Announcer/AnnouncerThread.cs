/*
 * Runs a background announce loop that registers this installation's cameras with an online lookup
 * service, then keeps reporting whether it is online until asked to stop. Run drives everything:
 * it builds the client and repeats a full state update each minute until one returns code 0 or a
 * shutdown is requested. It then sends the current online flag every five minutes, and finally
 * reports offline. Other threads steer it through Online, ConnectNow and RequestShutDown, while
 * Config and OptionsRecord must be set before Run because the client and the updates read them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

using BraraVia.Announcer.Models;


namespace BraraVia.Announcer
{
    public class AnnouncerThread
    {
        /// <summary>
        /// Guards _bCurrentOnlineStatus and _LastConnect for the property accessors and ConnectNow;
        /// the loops in Run read and write the timestamp without it.
        /// </summary>
        private object _AnnouncerLock = new object();

        private bool _ShutDownRequest = false;
        private bool _bCurrentOnlineStatus = false;
        /// <summary>
        /// Tick count (DateTime.Ticks) of the last announcement; 0 makes the next loop pass
        /// announce at once, because the elapsed time is then far over any interval.
        /// </summary>
        private long _LastConnect = 0;
        private string _ErrorMsg = null;

        private ConfigRecord _ConfigRecord;
        private GeneralOptionsRecord _OptionsRecord;
        private String _EndPointName;

        private OnlineClient client;
        /// <summary>
        /// Session key from the last successful state update, passed to every later setCurrentState
        /// call; it stays null until an update succeeds.
        /// </summary>
        private string _SessionKey;

        internal void RequestShutDown()
        {
            _ShutDownRequest = true;
        }

        internal ConfigRecord Config {
            set { _ConfigRecord = value; }
            get { return _ConfigRecord; }
        }

        internal GeneralOptionsRecord OptionsRecord { 
            set { _OptionsRecord = value; }
            get { return _OptionsRecord; }
        }

        internal String EndPointName {
            set { _EndPointName = value; }
            get { return _EndPointName; }
        }

        internal bool Online
        {
            get { bool ret;  lock (_AnnouncerLock){  ret = _bCurrentOnlineStatus; }; return ret; }
            set { lock (_AnnouncerLock) { _bCurrentOnlineStatus=value; }; }
        }


        internal long LastConnect
        {
            get { long ret; lock (_AnnouncerLock) { ret = _LastConnect; }; return ret; }
            set { lock (_AnnouncerLock) { _LastConnect = value; }; }
        }

        /// <summary>
        /// Zeroing the timestamp makes the running loop announce on its next check instead of
        /// waiting out the rest of the interval.
        /// </summary>
        internal void ConnectNow()
        {
            lock (_AnnouncerLock) { _LastConnect = 0; }
        }


        private void CreateOnlineClient()
        {
            Logger.Append(true, Logger.LogType.ANN, "Intializing ANN client " ); 
            client = new OnlineClient();
            client.inititalize(
                    _ConfigRecord.LicenseString,
                    _ConfigRecord.SnKey,
                    _ConfigRecord.RegistrationEmail,
                    CompileInfo.iVersion,
                    CompileInfo.LookupServerUrl);
        }

        /// <summary>
        /// Sends every configured camera with its number and user description, all under the
        /// category "General", plus the publish flag and HTTP port. On success it copies the
        /// returned license fields into the config and saves it, then returns the response code, or
        /// 9 when the new license type is 4.
        /// </summary>
        private int SendOnlineStateUpdate(){
            OnlineStateResponse res;

            List<CameraDescriptor> CamDescriptors = new List<CameraDescriptor>();

            foreach (CameraSettings cset in _ConfigRecord.CameraSettingsList)
            {
                CameraDescriptor cd = new CameraDescriptor();
                cd.CamNumber = cset.CamNumber;
                cd.Description = cset.UsersDescription;
                cd.Category = "General";
                CamDescriptors.Add(cd);
            }

            res = client.setOnlineState(_OptionsRecord.Publish.PublishCam, _OptionsRecord.Server.HttpPort, CamDescriptors);

            // A failed update returns 1 and leaves the session key and the config unchanged.
            if (res.Succeeded == false)
            {
                res.ReasonCode = 1;
                Logger.Append(true, Logger.LogType.ANN, "Online State update failed: (" + res.ReasonCode + ") " + AnnouncerResponse.GetDescription(res.ReasonCode));
                return res.ReasonCode;
            }

            _SessionKey = res.SessionKey;
            _ConfigRecord.Pcode = res.NewLicenseInfo.ProductCode;
            _ConfigRecord.LicenseType = res.NewLicenseInfo.StateCode;
            _ConfigRecord.SnNumber = res.NewLicenseInfo.Id;
            _ConfigRecord.MaxCams = res.NewLicenseInfo.Cams;
            _ConfigRecord.Streams = res.NewLicenseInfo.Streams;
            _ConfigRecord.Save();

            if (_ConfigRecord.LicenseType == 4)
            {
                res.ReasonCode = 9;
                res.ReasonPhrase = AnnouncerResponse.GetDescription(res.ReasonCode);
            }

            return res.ReasonCode;
        }

        


        /// <summary>
        /// First announcement, wait until connection is made or until
        /// we are cancelled
        /// </summary>
        public void Run()
        {
            int ret = 0;
            CreateOnlineClient();

            _LastConnect = 0;

            Logger.Append(false, Logger.LogType.ANN, $"Started Announcer");

            do
            {
                DateTime now = System.DateTime.Now;
                // Example: with _LastConnect at 0 the period is the full tick count of now, far
                // above one minute, so the first pass announces straight away; later passes wait
                // until 600,000,000 ticks (60 s) have passed.
                TimeSpan period = TimeSpan.FromTicks(now.Ticks - _LastConnect);

                // announce every minute initially until connected
                if (period.TotalMinutes >= 1)
                {
                    _LastConnect = DateTime.Now.Ticks;  // ignore module lock here...
                    Logger.Append(true, Logger.LogType.ANN, "Announcing State");
                    ActionNotifier.Action(ActionNotifier.ActionType.Announcing);

                    ret = SendOnlineStateUpdate();
                    ActionNotifier.Action(ActionNotifier.ActionType.AnnouncerIdle);

                    if (ret != 0)
                    {
                        Logger.Append(false /* force */, Logger.LogType.ANN, AnnouncerResponse.GetDescription(ret));
                    }

                    // Codes 5, 6 and 9 end the announcer: the shutdown flag stops this loop and
                    // skips the status loop, so Run goes straight to the offline report. Other
                    // non-zero codes are retried once a minute has passed.
                    switch (ret)
                    {
                        case 5:  // bad key
                        case 6:  // license expired
                        case 9:  // license expired
                            _ShutDownRequest = true;
                            Thread.Sleep(100);
                            break;
                        default:
                            Thread.Sleep(100);
                            break;
                    }
                }
            } while ((ret != 0) && (_ShutDownRequest == false));

            // Reset so the first status report goes out on the first pass of the loop below, not
            // five minutes later.
            _LastConnect = 0;

            // Polls every 100 ms, so a RequestShutDown call takes effect within about one sleep
            // plus any update in progress.
            while (_ShutDownRequest == false)
            {
                // update online status
                Thread.Sleep(100);
                DateTime now = System.DateTime.Now;
                TimeSpan period = TimeSpan.FromTicks(now.Ticks - _LastConnect);

                if (period.TotalMinutes >= 5)
                {
                    _LastConnect = DateTime.Now.Ticks;  // ignore module lock here...
                    Logger.Append(true, Logger.LogType.ANN, "Announcing " + (Online ? "Online" : "Offline"));
                    ActionNotifier.Action(ActionNotifier.ActionType.Announcing);
                    // Online is read under the lock each time, so a value set by another thread is
                    // sent on the next periodic or ConnectNow-forced report.
                    UpdateOnlineStatus(Online);
                    ActionNotifier.Action(ActionNotifier.ActionType.AnnouncerIdle);
                    if (_ErrorMsg != null)
                    {
                        Logger.Append(false /* force */, Logger.LogType.ANN, "ERR: " + _ErrorMsg);
                    }
                }
            }

            // tell it we are going offline
            ActionNotifier.Action(ActionNotifier.ActionType.Announcing);
            // Sent even when the first loop ended on a license error, in which case the session
            // key may still be null.
            UpdateOnlineStatus(false);
            ActionNotifier.Action(ActionNotifier.ActionType.AnnouncerIdle);

            // Clearing the flag lets Run be called again on the same object.
            _ShutDownRequest = false;
            ActionNotifier.Action(ActionNotifier.ActionType.AnnouncerStopped);
            Logger.Append(false, Logger.LogType.ANN, $"Stopped Announcer");

        }

        /// <summary>
        /// Records the outcome in _ErrorMsg instead of returning it: null after success, the
        /// server's reason phrase after a failure, or a fixed message when no client exists. Run
        /// logs it after each periodic report.
        /// </summary>
        private void UpdateOnlineStatus( bool Status ){

            if (client == null)
            {
                _ErrorMsg = "No Client available";
                return;
            }

            CurrentStateResponse res = client.setCurrentState(Status, _SessionKey);
            _ErrorMsg = null;

            if (res.Succeeded == false)
            {
                _ErrorMsg = res.ReasonPhrase;
                 return;
            }

            return;
        }


    }
}
