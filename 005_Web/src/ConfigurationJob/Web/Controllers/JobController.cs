/*
 * Exposes job operations as POST endpoints under api/Job that pass the request body to MediatR and
 * return the handler's result.
 */
using ConfigurationJob.Application.Common.Responses;
using ConfigurationJob.Application.Jobs.Commands;
using ConfigurationJob.Application.Jobs.Queries.GetJobsToRetrigger;

using Microsoft.AspNetCore.Mvc;

namespace ConfigurationJob.Web.Controllers;

using MediatR;

public class JobController(IMediator mediator) : ApiControllerBase(mediator)
{
    [HttpPost]
    public async ValueTask<ActionResult> Create(RestartJobCommand command, CancellationToken cancellationToken)
    {
        var response = await _mediator.Send(command, cancellationToken);

        // Responds 201 with the response as the body and a Location header built from this same
        // action's route.
        return CreatedAtAction(nameof(Create), response);
    }

    /// <summary>
    /// Uses POST so the query criteria travel in the body; responds 200 with the resulting list.
    /// </summary>
    [HttpPost("GetJobsToRetrigger")]
    public async ValueTask<ActionResult> GetJobsToRetrigger([FromBody] GetJobsToRetriggerQuery query, CancellationToken cancellationToken)
    {
        List<RetriggerJobResult> retriggerJobResults = await _mediator.Send(query, cancellationToken);
        return Ok(retriggerJobResults);
    }
}
