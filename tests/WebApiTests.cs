/*
 * Tests the validation result filter and the configuration auto-loading. The filter test runs one
 * context twice, first with a valid model state and then with an error added, and counts calls to
 * next. The binding test builds an in-memory configuration and reads JwtSettings back from a fresh
 * service provider.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Abstractions;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.AspNetCore.Routing;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;

using net.xBei.Configurations;
using net.xBei.Filters;
using net.xBei.Models.json;
using net.xBei.WebApi.Configurations;

using Xunit;

namespace net.xBei.Tests {
    public class WebApiTests {
        [Fact]
        public async Task ValidationFilter_AnswersBadRequestOnlyForInvalidModel() {
            var own = new OkResult();
            var context = new ResultExecutingContext(new ActionContext(new DefaultHttpContext(), new RouteData(), new ActionDescriptor()), [], own, new object());
            var ran = 0;
            ResultExecutionDelegate next = () => { ran++; return Task.FromResult<ResultExecutedContext>(null!); };

            await new ValidationFilter().OnResultExecutionAsync(context, next);
            // With no model errors, the filter leaves the action's own result in place.
            Assert.Same(own, context.Result);

            context.ModelState.AddModelError("UserName", "required");
            await new ValidationFilter().OnResultExecutionAsync(context, next);
            var response = Assert.IsType<ResponseData<object>>(Assert.IsType<BadRequestObjectResult>(context.Result).Value);
            Assert.False(response.Success);
            Assert.Equal(400, response.Code);
            Assert.Equal("输入参数错误", response.Message);
            // Data is the list of invalid fields as (Key, RawValue, Errors) tuples. One error on
            // one field yields a single entry.
            var field = Assert.Single((IEnumerable<(string Key, object? RawValue, IEnumerable<string>? Errors)>)response.Data!);
            Assert.Equal("UserName", field.Key);
            Assert.Equal(["required"], field.Errors!);
            // next was called on both runs, so the filter continues the pipeline even after
            // putting in the 400 result.
            Assert.Equal(2, ran);
        }

        [Theory]
        [InlineData("3600", 3600)]
        [InlineData(null, 1800)]
        public void AddAutoLoadConfigurations_BindsJwtSettings(string? expires, int expected) {
            var values = new Dictionary<string, string?> { ["JwtSettings:TokenSecret"] = "secret", ["JwtSettings:AutoRefresh"] = "true" };
            if (expires != null) values["JwtSettings:Expires"] = expires;
            var configuration = new ConfigurationBuilder().AddInMemoryCollection(values).Build();
            var settings = new ServiceCollection().AddAutoLoadConfigurations(configuration).BuildServiceProvider()
                .GetRequiredService<IOptions<JwtSettings>>().Value;
            Assert.Equal("secret", settings.TokenSecret);
            Assert.Equal(expected, settings.Expires);
            Assert.True(settings.AutoRefresh);
        }
    }
}
