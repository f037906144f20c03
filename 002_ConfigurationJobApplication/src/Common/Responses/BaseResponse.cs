/*
 * Generic response envelope holding the payload, a success flag, errors grouped by key and a
 * message.
 */
namespace ConfigurationJob.Application.Common.Responses
{
    public class BaseResponse<T> : IResponse
    {
        /// <summary>
        /// Leaves Succeeded false and leaves Data, Errors and Message at their default values.
        /// </summary>
        public BaseResponse()
        {

        }

        public BaseResponse(T data)
        {
            Succeeded = true;
            Message = string.Empty;
            Errors = null;
            Data = data;
        }

        public T Data { get; set; }

        public bool Succeeded { get; set; }

        public IDictionary<string, string[]> Errors { get; set; }

        public string Message { get; set; }
    }
}
