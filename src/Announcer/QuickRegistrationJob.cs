using System;
using System.ComponentModel;

namespace BraraVia.Announcer
{
    class QuickRegistrationJob
    {
        ConfigRecord myConfiguration;
        public string ErrorMsg
        {
            get {return _ErrorMsg;}
        }
        int _CurrentState;
        BackgroundWorker worker;
    
        public string ProgressMessage
        {
            get
            {
                string s;
                lock (_QuickRegLock) {
                    s = _ProgressMessage;
                }
                return s;
            }
        } 

        private object _QuickRegLock = new Object();

        string _ErrorMsg;
        string _ProgressMessage;

        public ConfigRecord UpdatedConfigRecord
        {
            get {return myConfiguration;}
        }

        /// <summary>
        /// pass in a copy of the config record - returns an updated copy
        /// reporting status
        /// </summary>
        public QuickRegistrationJob(BackgroundWorker pworker,ConfigRecord cfgRecord)
        {
            myConfiguration = cfgRecord;
            worker = pworker;
        }


        /// <summary>
        /// do the registration 
        /// 
        /// 0 - success
        /// 2 = failed to create api client
        /// 3 = failed in sending request to lookup server
        /// 4 = failed in response in lookup server
        /// 
        /// </summary>
        /// <param name="sLicenseNumber"></param>
        /// <param name="sKey"></param>
        /// <param name="sEmail"></param>
        /// <param name="refreshOnly"></param>
        /// <returns></returns>
        internal int Run(string sLicenseNumber, string sKey, string sEmail, bool refreshOnly)
        {
            OnlineClient onlineClient;
            Models.RegisterResponse register;

            LIILicenseNumber lin = new LIILicenseNumber(sLicenseNumber);
            if (!lin.IsValid)
            {
                _ErrorMsg = "Invalid License Number";
                return 4;
            }


            _CurrentState = 1;
            _ProgressMessage = "Create Client...";
            _ErrorMsg = "";
            worker.ReportProgress(_CurrentState * 20/100);  // this is weird - forever ago some googler decided to pass in percentage as an int, not as a double

            try
            {
                // observe that this blocks doing the job.   but doesnt it take forever to create an instance?
                onlineClient = new OnlineClient();
            }
            catch
            {
                _ErrorMsg = "Client creation failed";
                return 2;
            }

            _CurrentState = 2;
            _ProgressMessage = "Initialize Client...";
            worker.ReportProgress(_CurrentState*20/100);

            // initialize it.  ( only necessary if sLicenseNumber has changed from before)
            onlineClient.inititalize(sLicenseNumber, sKey, sEmail, CompileInfo.iVersion, CompileInfo.LookupServerUrl);

            _CurrentState = 3;
            if (refreshOnly == true)
            {
                _ProgressMessage = "Submitting refresh request...";
                worker.ReportProgress(_CurrentState*20/100);

                try
                {
                    register = onlineClient.Refresh();
                }
                catch
                {
                    _ErrorMsg = "Failed sending request";
                    return 3;
                }
            }
            else
            {
                _ProgressMessage = "Submitting registration request...";
                worker.ReportProgress(_CurrentState*20/100);

                try  // (this should really be some kind of task)  - it was timing out in a boneheaded way
                {
                    register = onlineClient.Register();
                }
                catch
                {
                    _ErrorMsg = "Failed sending request";
                    return 3;
                }
            }

            if (register.Succeeded == false)
            {
                _ErrorMsg = register.ReasonPhrase;

                return 4;
            }

            _CurrentState = 4;
            _ProgressMessage = "Parsing validation record...";
            worker.ReportProgress(_CurrentState * 20/100);


            if (register.License != null)
            {
                myConfiguration.Pcode = register.License.ProductCode;
                myConfiguration.LicenseType = register.License.StateCode;
                myConfiguration.Streams = register.License.Streams;
                myConfiguration.MaxCams = register.License.Cams;
                myConfiguration.SnNumber = register.License.Id;
                myConfiguration.SnKey = sKey;
                myConfiguration.RegistrationEmail = sEmail; //it is null if we dont do this
            }

            _CurrentState = 5;
            _ProgressMessage = "done!";
            worker.ReportProgress(_CurrentState * 20 / 100);
            
            return 0;
        }

    }
}
