/*
 * Runs around every action result. When model binding recorded errors, it replaces the result with
 * a 400 response. That response lists, for each failing field, its key, its raw value and its
 * error messages.
 */
using Microsoft.AspNetCore.Mvc.Filters;

using net.xBei.Models.json;

namespace net.xBei.Filters {
    public class ValidationFilter : IAsyncResultFilter {
        public async Task OnResultExecutionAsync(ResultExecutingContext context, ResultExecutionDelegate next) {
            if (!context.ModelState.IsValid) {
                var errorResponse = new ResponseData<object> {
                    Success = false,
                    Code = 400,
                    Message = "输入参数错误",
                    Data = context.ModelState.Where(x => x.Value?.Errors.Count > 0).Select(err => (
                       Key: err.Key,
                       RawValue: err.Value?.RawValue,
                       Errors: err.Value?.Errors.Select(e => e.ErrorMessage)
                    )).ToArray()
                };
                context.Result = new Microsoft.AspNetCore.Mvc.BadRequestObjectResult(errorResponse);
            }
            // next is called on both paths, so the pipeline still runs. On invalid input it
            // executes the substituted BadRequest result instead of the action's own.
            await next.Invoke();
        }
    }
}
