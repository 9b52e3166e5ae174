namespace TinyFrameWork
{
    /// <summary>Names of the bus messages the sign-in windows handle, as HttpManager and the version check send them.</summary>
    public static class MessageName
    {
        public const string Msg_LoginSucc = "LoginSucc";
        public const string Msg_RegisterSucc = "RegisterSucc";
        public const string Msg_FindbackPwdSucc = "FindbackPwdSucc";
        public const string Msg_getBindingMachineSucc = "getBindingMachineSucc";
        /// <summary>The body is the latest version name.</summary>
        public const string Msg_UpdateSystemNotification = "UpdateSystemNotification";
    }

    /// <summary>Names of the bus messages the money-box and show windows handle.</summary>
    public static class ConstDefineGM2
    {
        /// <summary>Sent by the gesture pad with the drawn pattern as the body.</summary>
        public const string GesturePwdComplete = "GesturePwdComplete";
        public const string SetGesturePasswordSucc = "SetGesturePasswordSucc";
        public const string CreatGoalSucc = "CreatGoalSucc";
        public const string DeleteGoalSucc = "DeleteGoalSucc";
        public const string UserInfoUpdate = "UserInfoUpdate";
        public const string GetSongListSucc = "GetSongListSucc";
        public const string UnbindPiggySucc = "UnbindPiggySucc";
        /// <summary>The body is the latest version name.</summary>
        public const string UpdateSystemNotification = "UpdateSystemNotification";
    }
}
