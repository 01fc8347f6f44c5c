/*
 * Form model whose annotations require a policy id of 8 or 9 ASCII letters or digits, such as
 * AB123456, and exactly four digits for the SSN field.
 */
using System.ComponentModel.DataAnnotations;

namespace My.AppMain.Models;

public class ValidateIdentity
{
    [Required(ErrorMessage = "Policy or Contract is Required")]
    [RegularExpression("^[0-9a-zA-Z]{8,9}$", ErrorMessage = "Please enter a valid Policy or Contract")]
    public string PolicyId { get; set; }

    [Required(ErrorMessage = "SSN is Required")]
    [RegularExpression("^[0-9]{4}$", ErrorMessage = "Please enter the last 4 digits of your TIN or SSN")]
    public string SSNLastFour { get; set; }
}
