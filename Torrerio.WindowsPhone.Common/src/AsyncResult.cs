/*
 * Holds the outcome of an asynchronous operation: the typed result, error details, a cancellation
 * flag and opaque state from the caller. Assigning Error keeps HasError in step with it.
 */
namespace Torrerio.WindowsPhone.Common 
{
    using System;

    public class AsyncResult<T>
    {
        private Exception error;
        public bool HasError { get; set; }
        public T Result { get; set; }
        public Exception Error
        {
            get
            {
                return this.error;
            }
            set
            {
                this.error = value;
                // HasError is recomputed on every Error assignment: null clears it and anything
                // else sets it. HasError can also be set directly, apart from Error.
                if (value == null)
                {
                    this.HasError = false;
                }
                else
                {
                    this.HasError = true;
                }
            }
        }
        public int ErrorCode { get; set; }
        public string ErrorMessage { get; set; }
        public bool Cancelled { get; set; }
        public object UserState { get; set; }

    }
}
