/*
 * Callback delegate that receives an untyped status object and an integer state code.
 */
namespace ZalviTix
{
    public delegate void OnSendCallBack(object status , int state);
}
