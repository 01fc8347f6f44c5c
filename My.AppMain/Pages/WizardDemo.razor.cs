/*
 * Moves a wizard forward one step per submit, and keeps the step field, the Gnome step number and
 * the Wizard's active step in sync.
 */
using My.AppMain.Components;

namespace My.AppMain.Pages
{
    public class WizardDemoBase : ComponentBase
    {
        protected PageGnome Gnome = default!;
        protected Wizard Wiz = default!;
        protected enum WizardStep
        {
            Step1 = 1,
            Step2 = 2,
            Step3 = 3,
            Step4 = 4
        }

        protected WizardStep currentStep = WizardStep.Step1;

        protected void SubmitStep1()
        {
            SetWizardStep(WizardStep.Step2);
        }

        protected void SubmitStep2()
        {
            SetWizardStep(WizardStep.Step3);
        }

        protected void SubmitStep3()
        {
            SetWizardStep(WizardStep.Step4);
        }

        protected void SetWizardStep(WizardStep step)
        {
            currentStep = step;
            Gnome.WizardCurrentStep = (int)step;
            // The active step is chosen by the enum name, such as "Step2".
            Wiz.SetActiveStep(step.ToString());
        }

        protected void StepChanged(int stepNumber)
        {
            // Any int casts without error; 5 gives an unnamed value whose name is "5".
            SetWizardStep((WizardStep)stepNumber);
        }
    }
}
