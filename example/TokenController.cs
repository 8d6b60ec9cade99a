/*
 * Exposes a POST endpoint that returns the posted user name and the configured JWT expiry inside a
 * successful ResponseData envelope.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;

using net.xBei.Configurations;
using net.xBei.Models.json;

using System.ComponentModel.DataAnnotations;

namespace Example {
    public class TokenRequest {
        [Required]
        public string? UserName { get; set; }
    }

    [ApiController]
    [Route("api/token")]
    public class TokenController : ControllerBase {
        /// <summary>
        /// Data is an anonymous object, so its property names UserName and Expires become the JSON
        /// field names.
        /// </summary>
        [HttpPost]
        public ResponseData<object> Post(TokenRequest request, [FromServices] IOptions<JwtSettings> jwtSettings) => new() {
            Success = true,
            Code = 200,
            Data = new { request.UserName, jwtSettings.Value.Expires },
        };
    }
}
