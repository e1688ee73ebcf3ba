/*
 * Carries a request outcome: a success flag with optional error text, and in Response<T> a typed
 * Result as well.
 */
namespace Belretor.RENTEVAN.API.Common.Messaging {
    public abstract class Response {
        public bool Success { get; }
        public string ErrorMessage { get; }
        protected internal Response(bool success, string errorMessage = null) {
            this.Success = success;
            this.ErrorMessage = errorMessage;
        }
    }
    public abstract class Response<T> : Response {
        public T Result { get; }

        /// <summary>
        /// Error-only form: Result is default(T) and Success is false.
        /// </summary>
        protected internal Response(string error) : this(default(T), false, error) { }
        protected internal Response(T result, bool success = true, string error = null) : base(success, error) {
            this.Result = result;
        }
    }
}
