/*
 * Holds a user record in two parallel forms, the usr_-prefixed fields and the plain ID, Name,
 * Email, Password and RegDate, plus Action and IsLoggedIn; nothing here copies values between the
 * two sets.
 */
using System;

namespace mInventory
{
    public class User
    {
        public int usr_id { get; set; }
        public string usr_name { get; set; }
        public string usr_email { get; set; }
        public string usr_password { get; set; }
        public string usr_activation_key { get; set; }
        public string usr_reset_token { get; set; }
        public DateTime usr_reg_date { get; set; }
        public string usr_status { get; set; }

        public int ID { get; set; }
        public string Name { get; set; }
        public string Email { get; set; }
        public string Password { get; set; }
        public DateTime RegDate { get; set; }
        public string Action { get; set; }
        public bool IsLoggedIn { get; set; }
    }
}
