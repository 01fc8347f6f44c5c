/*
 * Holds the new password and its confirmation: both are required, and ConfirmPassword must equal
 * Password.
 */
using System.ComponentModel.DataAnnotations;

namespace My.AppMain.Pages
{
    public class PasswordConfirmation
    {
        [Required(ErrorMessage = "New Password is Required")]
         public string Password { get; set; }

        [Required(ErrorMessage = "Confirm New Password is Required")]
        [Compare("Password", ErrorMessage = "The new password and confirm password do not match.")]
        public string ConfirmPassword { get; set; }
    }
}
