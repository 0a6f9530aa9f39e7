/*
 * Turns a server status above 1 into a message box; 0 and 1 return false untouched. Larger codes
 * clear the loading flag, fetch text through ErrorStatus.ErrorStatusFetcher and show it, attaching
 * an SDK logout to the OK button when IsError classifies the code as an error.
 */
using System;
using UnityEngine;

public class ServerStatusHandle
{ 
	public bool Handle(int status)
    {
        if (status > 1)//认为status处理都不是1
        { 
            TDebug.LogFormat("服务器异常提示:{0}", status);
            Action handle = () => {return ;  }; 
            if (this.IsError(status)) {
                 handle = () => {GameSDKBridge.Instance.SDKLogout(true); }; 
            }
            if (UIRootMgr.Instance != null)
            {
                UIRootMgr.Instance.IsLoading = false;
            }
            ErrorStatus es = null;
            if (ErrorStatus.ErrorStatusFetcher!=null)
            {
                es = ErrorStatus.ErrorStatusFetcher.GetErrorStatusByCopy(status);
            }
               
            // Unknown codes get a generic message with no logout action attached.
            if (es == null)
            {
                if (UIRootMgr.Instance != null)
                {
                    UIRootMgr.Instance.MessageBox.ShowInfo_OnlyOk(String.Format("未知错误:{0}", status), Color.red);
                }
                TDebug.LogError(string.Format("未知异常,statusId:{0}", status));
                return true;
            }
            else
            {
                if (UIRootMgr.Instance != null)
                {
                    UIRootMgr.Instance.MessageBox.ShowInfo_OnlyOk(handle, es.Name, Color.red);
                }
                return true;
            }
        }
		return false;
    }
    
    bool IsError(int status)
    {
        // Takes the ten-millions digit: 230000005 % 100000000 = 30000005, and / 10000000 = 3, so
        // it is not an error. 10000001 gives 1, an error that logs out on OK.
        int errType = status % 100000000;
        errType = (int)(errType / 10000000);
        if (errType == 3)
        {
            return false;
        }
        return true;
    }
}
