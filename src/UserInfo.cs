/*
 * Extra per-user detail held by User, here a single OMIP value.
 */
namespace FT
{
    public class UserInfo
    {
        public string OMIP;
    }
}
