using System.Collections.Generic;
using System.Linq;
using Application.Core.Models;
using Application.Core.Utils;

namespace Application.Core.MvvmApp.Models
{
    public static class ProgressStepExtensions
    {
        /// <summary>
        /// Builds the dialog steps in the order of the connection steps, with the first step
        /// current.
        /// </summary>
        public static IList<ProgressStep> ToProgressSteps(this IEnumerable<ConnectionStepItem> connectionSteps)
        {
            var steps = connectionSteps.Select(item => new ProgressStep(item.Step, item.Visible)).ToList();

            if (steps.Count > 0)
            {
                steps[0].IsCurrent = true;
            }

            return steps;
        }

        /// <summary>
        /// Marks the step of the given type as current and every enabled step before it as done.
        /// A type that no step has leaves the steps as they are.
        /// </summary>
        public static void SetCurrentStep(this IList<ProgressStep> steps, UniversalValue step)
        {
            if (steps == null || step == null)
            {
                return;
            }

            var currentIndex = -1;

            for (var i = 0; i < steps.Count; i++)
            {
                if (steps[i].Type == step)
                {
                    currentIndex = i;
                    break;
                }
            }

            if (currentIndex < 0)
            {
                return;
            }

            for (var i = 0; i < steps.Count; i++)
            {
                steps[i].IsCurrent = i == currentIndex;
                steps[i].IsDone = i < currentIndex && steps[i].IsEnable;
            }
        }
    }
}
