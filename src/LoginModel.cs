/*
 * Sign-in form input: a required, format-validated Email and a required Password, labelled from
 * CMS messages, plus optional Url and Endpoint strings.
 */
using System.ComponentModel.DataAnnotations;
using QuaraNo.Cms.Resources;

namespace QuaraNo.Cms;

public class SignInModel
{
    [Required]
    [DataType(DataType.EmailAddress)]
    [EmailAddress]
    [CmsMessages("LabelEmail")]
    public string Email { get; set; }

    [Required]
    [DataType(DataType.Password)]
    [CmsMessages("Label_password")]
    public string Password { get; set; }

    public string Url { get; set; }

    public string Endpoint { get; set; }
}
