/*
 * Gives the assessment list view model its title, icon and an uninitialized state on construction.
 */
namespace Jalrebex.Selmenex.ViewModel.Assessments
{
    public class AssessmentListViewModel : BaseViewModel
    {

        public AssessmentListViewModel()
        {
            Title = "Assessment";
            Icon = "Icon.png";
            IsInitialized = false;
        }
    }
}
