/*
 * Job model with no members beyond those inherited from BaseData.
 */
namespace Mellatra.Core.Application.Jobs.Models;

public class JobData : Infrastructure.BaseData;
