/*
 * Maps the company profile's problem option id to the ProblemToSolve enum, returning Undefined
 * when the id is missing or names no defined member.
 */
using System;
using System.Linq;

namespace JalneTia
{
	public class ProblemOptionHelper
	{
		public static ProblemToSolve GetProblemToSolve()
		{
			var problemOptionId = AppContext.Current.StartUpDataHelper.StartupData?.CompanyProfile?.ProblemOptionId;

			return ConvertProblemOptionId(problemOptionId);
		}

		public static ProblemToSolve ConvertProblemOptionId(int? problemOptionId)
		{
			if (!problemOptionId.HasValue)
			{
				return ProblemToSolve.Undefined;
			}

			var enumValues = Enum.GetValues(typeof(ProblemToSolve))
				.OfType<ProblemToSolve>().ToList();

			// Casting an int to an enum never fails, so the membership check below decides whether
			// the id is defined. An unknown id yields Undefined.
			var convertedProblem = (ProblemToSolve)problemOptionId;

			var problemIdPreset = enumValues.Any(p => p == convertedProblem);

			if (problemIdPreset)
			{
				return (ProblemToSolve)problemOptionId;
			}

			return ProblemToSolve.Undefined;
		}
	}
}
