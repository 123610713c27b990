/*
 * Small request packages with no Response override: field-less test and login-data requests, a
 * clock adjustment carrying the client's DateTime, and a morale sync carrying one integer.
 */
using System;
using ZalviTix;

namespace TerritoryMessage
{
    public class RPC_C2GS_Test : RequestPackage
    {
        public RPC_C2GS_Test()
        {
        }
    }

    public class RPC_C2GS_AdjustTime : RequestPackage
    {
        public RPC_C2GS_AdjustTime()
        {
        }

        public System.DateTime clientTime;
    }

    public class RPC_C2GS_LoginData : RequestPackage
    {
        public RPC_C2GS_LoginData()
        {
        }
    }


    public class RPC_C2GS_SyncMorale : RequestPackage
    {
        public RPC_C2GS_SyncMorale()
        {
        }

        public int Morale;
    }
}
