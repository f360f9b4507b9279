/*
 * Signed-in user details, where UserInfo starts as an empty instance so UserInfo.OMIP reads need
 * no null check.
 */
namespace FT
{
    public class User
    {
        public string UserId;
        public string UserCode;
        public string GroupId;
        public string GroupCode;
        public string OCToken;
        public bool OdinUser;
        public UserInfo UserInfo = new UserInfo();
    }
}
