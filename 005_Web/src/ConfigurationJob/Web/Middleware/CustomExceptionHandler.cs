/*
 * Turns any unhandled exception into a JSON BaseResponse with Succeeded false and the exception
 * message. Validation and business-rule exceptions get 400 and everything else gets 500. It always
 * returns true, so the exception middleware treats every exception as handled here.
 */
using ConfigurationJob.Application.Common.Exceptions;
using ConfigurationJob.Application.Common.Responses;
using ConfigurationJob.Domain.Common;
using Microsoft.AspNetCore.Diagnostics;
using Microsoft.AspNetCore.Http;
using System.Text.Json;

namespace ConfigurationJob.Web.Middleware;

public class CustomExceptionHandler : IExceptionHandler
{
    public async ValueTask<bool> TryHandleAsync(
        HttpContext httpContext,
        Exception exception,
        CancellationToken cancellationToken)
    {
        var response = httpContext.Response;
        // The content type and status code are set before WriteAsync, because headers cannot
        // change once the body has started.
        response.ContentType = "application/json";
        
        var errorResponse = new BaseResponse<string>
        {
            Succeeded = false,
            Message = exception.Message,
        };

        switch (exception)
        {
            case CustomValidationException validationException:
                response.StatusCode = StatusCodes.Status400BadRequest;
                // Only validation failures fill Errors; the other cases leave it unset.
                errorResponse.Errors = validationException.Errors;
                break;

            case BusinessRuleValidationException _:
                response.StatusCode = StatusCodes.Status400BadRequest;
                break;

            default:
                response.StatusCode = StatusCodes.Status500InternalServerError;
                break;
        }

        // Default serializer options keep the declared property names, so the JSON has Succeeded
        // rather than succeeded.
        var serializedResponse = JsonSerializer.Serialize(errorResponse);
        await response.WriteAsync(serializedResponse, cancellationToken);

        return true; 
    }
}
