/*
 * Common base for API controllers: routes each one under api/{controller name} and exposes
 * MediatR's sender.
 */
using Microsoft.AspNetCore.Mvc;

namespace ConfigurationJob.Web.Controllers;

using MediatR;

[ApiController]
[Route("api/[controller]")]
public abstract class ApiControllerBase(IMediator mediator) : ControllerBase
{
    protected readonly ISender _mediator = mediator;
}
