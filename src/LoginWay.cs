    /// <summary>
    /// ERegularLogin is 0 and the rest follow implicitly, up to ELoginLessLogin at 3.
    /// </summary>
    public enum LoginWay
    {
        ERegularLogin = 0,
        EWebLogin,
        ESessionLogin,
        ELoginLessLogin
    }
