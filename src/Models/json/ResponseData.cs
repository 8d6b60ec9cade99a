/*
 * Generic JSON response envelope holding a success flag, a status code, an optional message and a
 * typed payload.
 */
namespace net.xBei.Models.json {
    public class ResponseData<T> {
        public bool Success { get; set; }
        public int Code { get; set; }
        public string? Message { get; set; }
        public T? Data { get; set; }
    }
}
