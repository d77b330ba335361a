/*
 * Icon names for SweetAlert dialogs, in lowercase like the library's icon strings.
 */
namespace QuaraNo.Cms;

public enum SweetAlertIcon
{
    success,
    warning,
    info,
    error,
}
