/*
 * Verification request that extends the territory login with a session type, session ID and
 * security code. Its Response handler repeats the login's failure handling. On success it only
 * marks a BrowseSession connected and never starts resource loading or touches IsFirstLoad.
 */
using System;
using ZalviTix;

namespace SessionMessage
{
public class RPC_C2GS_VerifySession : RPC_C2GS_LoginTerritorySession
{
    public SessionType sessionType;
    public Int32 sessionID;
	public String securityCode;
	
    public RPC_C2GS_VerifySession()
    {
	}
    
	public override void Response(object context, ResponsePackage responsePackage)
	{
		ZalviTix.ClientSession session = context as ZalviTix.ClientSession;
		RPC_Response response = responsePackage as RPC_Response;
		if( session==null || response==null )
			return;
		
		AocCode result = (AocCode)response.result;
		BrowseSession browserSession = session as BrowseSession;
		if( result != 0 )
		{
			if( LoginState.Instance != null )
			{
				LoginState.Instance.OnLoginFailed(response.result);
			}
			else if (response.result == 1000004)
			{
				AOCApplication.Singleton.ShowVersionErrorDialog();
			}

            if (browserSession != null)
			    AOCApplication.Singleton.ChangeConnectState(browserSession,GameConnectionState.Failure);
			return;
		}
		
        // Sessions that are not BrowseSession get no connect-state change on success.
        if (browserSession != null)
		    AOCApplication.Singleton.ChangeConnectState(browserSession,GameConnectionState.Connection);
	}
}
}
