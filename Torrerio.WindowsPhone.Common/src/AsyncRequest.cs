/*
 * Declares a generic callback that gets the sender and a typed asynchronous result.
 */
using System;

namespace Torrerio.WindowsPhone.Common
{
    public delegate void AsyncCallback<T>(object sender,AsyncResult<T> result);
}
