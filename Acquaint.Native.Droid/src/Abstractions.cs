/*
 * Namespaces that first-commit files import but whose types are not part of this app.
 */
namespace Acquaint.Native.Abstractions { }

namespace Acquaint.Native.Droid.WebServices.XamarinAzureWebServices { }
