/*
 * Builds a vehicle inspection questionnaire page at runtime and saves its answers. The constructor
 * turns a comma-separated list of header ids into the sections to show. SetPage loads the
 * inspection's question configs and saved answers through the view model, then draws rows into
 * spQuestions: first from saved answers, then from blank configs for sections that have no
 * answers. Each question gets a header block when its section changes, a question row, an answer
 * row holding a SwitchLabelControl, and a comment Entry, all tagged through StyleId. Saving reads
 * those rows back by StyleId, merges the values into the view model's answers, asks whether the
 * vehicle is fit to drive, updates the inspection and returns to the root page.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Jalrebex.Selmenex.Core.Controllers;
using Jalrebex.Selmenex.Domain.Model;
using Jalrebex.Selmenex.Domain.Sqlite;
using Jalrebex.Selmenex.Resx;
using Jalrebex.Selmenex.View.Controls;
using Jalrebex.Selmenex.ViewModel.VehicleInspections;
using Microsoft.Extensions.DependencyInjection;
using Xamarin.Forms;

namespace Jalrebex.Selmenex.View.VehicleInspections
{
    public partial class VehicleInspectionQuestions : ContentPage
    {
        /// <summary>
        /// Inspection id stored by SetPage; HandleSave uses it to match existing answers and to
        /// stamp new ones.
        /// </summary>
        private int _id;
        private VehicleInspectionQuestionsListViewModel _viewModel;
        /// <summary>
        /// Section ids still to be drawn from blank configs. It starts as the list parsed in the
        /// constructor and shrinks as ConfigureFromViewModel draws sections from saved answers, so
        /// a later SetPage call works from the reduced list.
        /// </summary>
        private List<int> _headerIdList = new List<int>();
        /// <summary>
        /// Gate checked by BtnSave_OnClicked before leaving the page. HandleSave clears it when the
        /// answer rows and collected answers differ, and UpdateVehicleInspection sets it again.
        /// </summary>
        private bool _canContinue = true;
        private IVehicleInspectionController _viController;

        public VehicleInspectionQuestions(string ids)
        {
            InitializeComponent();
            FlowDirection = Device.FlowDirection;
            _viewModel = new VehicleInspectionQuestionsListViewModel();
            // GetService returns null when no IVehicleInspectionController is registered, and
            // UpdateVehicleInspection then calls Update on that null reference.
            _viController = StartUp.ServiceProvider.GetService<IVehicleInspectionController>();
            var headerIdList = new List<int>();
            // For example, "3,7" becomes [3, 7]. A null string leaves the list empty. An empty
            // string or any non-numeric part makes int.Parse throw.
            if (ids != null)
            {
                var idList = ids.Split(',');
                foreach (var id in idList)
                {
                    headerIdList.Add(int.Parse(id));
                }
                _headerIdList = headerIdList;
            }
        }

        /// <summary>
        /// Nothing is drawn here. Rows appear only when SetPage is called with an inspection.
        /// </summary>
        protected override void OnAppearing()
        {
        }

        /// <summary>
        /// Shows the loading dialog, rebuilds all rows for the given inspection, then hides the
        /// dialog. It clears spQuestions first so that repeated calls do not stack duplicate rows.
        /// </summary>
        public async Task SetPage(VehicleInspection item)
        {

            App.UserDialogs.ShowLoading();

            //Clear everything
            spQuestions.Children.Clear();
            _id = item.VehicleInspectionId;
            // The view model must be configured before the branch below, because the branch reads
            // VehicleInspectionAnswers and VIQuestionConfigs from it.
            await _viewModel.Configure(item.VehicleInspectionId, _headerIdList);

            // Saved answers mean an edit, which draws those answers first. With no answers, only
            // blank questions for the listed sections are drawn.
            if (_viewModel.VehicleInspectionAnswers.Count > 0)
            {
                ManageEdit();
            }
            else
            {
                ManageNew();
            }
            App.UserDialogs.HideLoading();
        }

        #region Methods

        private void ManageNew()
        {
            Configure();
        }

        /// <summary>
        /// ConfigureFromViewModel must run first, because it removes from _headerIdList every
        /// section it draws. Configure then adds only the sections that still have no saved
        /// answers.
        /// </summary>
        private void ManageEdit()
        {
            ConfigureFromViewModel();

            //If there are not any answers for section
            if (_headerIdList.Count > 0)
            {
                Configure();
            }
        }

        /// <summary>
        /// Draws one block per saved answer, using the config with the same ConfigId for its
        /// section and question text. A header is added whenever the section differs from the
        /// previous answer's section. If answers of one section are not contiguous, that section
        /// gets a second header.
        /// </summary>
        private void ConfigureFromViewModel()
        {
            var currentHeaderId = 0;
            foreach (var ans in _viewModel.VehicleInspectionAnswers)
            {

                var itemConfig = _viewModel.VIQuestionConfigs.FirstOrDefault(p => p.ConfigId == ans.ConfigId);

                if (itemConfig.HeaderId != currentHeaderId)
                {
                    // Marks this section as already drawn so that the later Configure call in
                    // ManageEdit does not draw it again as blank questions.
                    _headerIdList.Remove(itemConfig.HeaderId);
                    AddHeaderSection(itemConfig.HeaderId, itemConfig.HeaderDescription);
                }


                var qNumber = new Label()
                {
                    FontSize = 18,
                    Text = "Q",
                    FontAttributes = FontAttributes.Bold,
                    TextColor = Color.DimGray,
                    VerticalTextAlignment = TextAlignment.Center
                };
                var qDescription = AddQuestionDescription(itemConfig.QuestionDescription);
                // The switch starts on only when the saved Answer is 1.
                var ansButtons = AddAnswerOptionsForViewModelSwitchControl(ans, itemConfig);

                var aPanelVertical = GetStackPanelVertical("", Color.Transparent);
                var aNumber = new Label()
                {
                    TextColor = Color.DimGray,
                    FontSize = 18,
                    Text = "A",
                    FontAttributes = FontAttributes.Bold,
                    VerticalTextAlignment = TextAlignment.Center
                };
                aPanelVertical.Children.Add(aNumber);



                // Question rows use a StyleId other than "horizontal-answer", so HandleSave skips
                // them.
                var questionHorizontalPanel = GetStackPanelHorizontal("horizontal-question", Color.Transparent);
                questionHorizontalPanel.Children.Add(qNumber);
                questionHorizontalPanel.Children.Add(qDescription);
                spQuestions.Children.Add(questionHorizontalPanel);

                // HandleSave finds answer rows by the exact StyleId "horizontal-answer". Renaming
                // it here or in Configure stops those rows from being saved.
                var answerHorizontalPanel = GetStackPanelHorizontal("horizontal-answer", Color.Transparent);
                answerHorizontalPanel.Children.Add(aNumber);
                answerHorizontalPanel.Children.Add(ansButtons);
                spQuestions.Children.Add(answerHorizontalPanel);

                // The comment Entry is added straight to spQuestions and not inside a row, because
                // HandleSave looks for it among spQuestions' direct Entry children.
                AddAnswerCommentWithViewModel(ans, itemConfig.ConfigId);
                GetBoxViewLine();

                // Remembered so the next answer adds a header only when its section changes.
                currentHeaderId = itemConfig.HeaderId;
            }
        }

        /// <summary>
        /// Draws blank question blocks for every config whose HeaderId is still in _headerIdList,
        /// keeping the order of VIQuestionConfigs. The layout matches ConfigureFromViewModel, but
        /// it uses white backgrounds, larger labels and switches that start off.
        /// </summary>
        public void Configure()
        {
            var currentHeaderId = 0;
            // Only sections still in _headerIdList are drawn; ManageEdit has removed those shown
            // from saved answers.
            var itemList = _viewModel.VIQuestionConfigs.Where(p => _headerIdList.Contains(p.HeaderId)).ToList();
            foreach (var itemConfig in itemList)
            {
                // A header is drawn when HeaderId changes between consecutive configs. The
                // starting value of 0 makes the first config always get one, unless its HeaderId
                // is 0.
                if (itemConfig.HeaderId != currentHeaderId)
                {
                    AddHeaderSection(itemConfig.HeaderId, itemConfig.HeaderDescription);
                }

                var qNumber = new Label()
                {
                    FontSize = 20,
                    Text = "Q",
                    TextColor = Color.DimGray,
                    FontAttributes = FontAttributes.Bold,
                    VerticalTextAlignment = TextAlignment.Center
                };
                var qDescription = AddQuestionDescription(itemConfig.QuestionDescription);
                var ansButtons = AddAnswerOptionsSwitchControl(itemConfig.ConfigId);


                var aPanelVertical = GetStackPanelVertical("", Color.White);
                var aNumber = new Label()
                {
                    TextColor = Color.DimGray,
                    FontSize = 20,
                    Text = "A",
                    FontAttributes = FontAttributes.Bold,
                    VerticalTextAlignment = TextAlignment.Center
                };
                aPanelVertical.Children.Add(aNumber);


                var questionHorizontalPanel = GetStackPanelHorizontal("horizontal", Color.White);
                questionHorizontalPanel.Children.Add(qNumber);
                questionHorizontalPanel.Children.Add(qDescription);
                spQuestions.Children.Add(questionHorizontalPanel);

                // Uses the same "horizontal-answer" StyleId as the edit path, so HandleSave reads
                // new and edited rows alike.
                var answerHorizontalPanel = GetStackPanelHorizontal("horizontal-answer", Color.White);
                answerHorizontalPanel.Children.Add(aNumber);
                answerHorizontalPanel.Children.Add(ansButtons);
                spQuestions.Children.Add(answerHorizontalPanel);

                AddAnswerComment(itemConfig.ConfigId);

                GetBoxViewLine();

                currentHeaderId = itemConfig.HeaderId;

            }

        }

        /// <summary>
        /// Adds a WhiteSmoke block with the section title. The label carries "header={id}" in its
        /// StyleId.
        /// </summary>
        private void AddHeaderSection(int headerId, string description)
        {
            var panelVertical = GetStackPanelVertical("header", Color.WhiteSmoke);
            var headerDescription = GetHeaderTextBlock(headerId, description);
            panelVertical.Children.Add(headerDescription);
            spQuestions.Children.Add(panelVertical);
        }

        private static Label AddQuestionDescription(string questionDescription)
        {
            return GetQuestionTextBlock(questionDescription);
        }

        private static Picker AddAnswerOptionsForViewModel(VehicleInspectionAnswer ans, VIQuestionConfig itemConfig)
        {
            return GetQuestionToggleButtonsWithViewModel(ans, itemConfig);
        }
        private static Switch AddAnswerOptionsForViewModelSwitch(VehicleInspectionAnswer ans, VIQuestionConfig itemConfig)
        {
            return GetQuestionSwitchWithViewModel(ans, itemConfig);
        }
        private static SwitchLabelControl AddAnswerOptionsForViewModelSwitchControl(VehicleInspectionAnswer ans, VIQuestionConfig itemConfig)
        {
            return GetQuestionSwitchWithViewModelControl(ans, itemConfig);
        }

        private static Picker AddAnswerOptions(int configId)
        {
            return GetQuestionToggleButtons(configId);
        }

        private static Switch AddAnswerOptionsSwitch(int configId)
        {
            return GetQuestionToggleButtonsSwitch(configId);
        }

        private static SwitchLabelControl AddAnswerOptionsSwitchControl(int configId)
        {
            return GetQuestionToggleButtonsSwitchControl(configId);
        }

        private void AddAnswerCommentWithViewModel(VehicleInspectionAnswer ans, int configId)
        {

            var answerComment = GetCommentTextBlock(configId);
            answerComment.Text = ans.Comments;
            spQuestions.Children.Add(answerComment);
        }

        private void AddAnswerComment(int configId)
        {

            var answerComment = GetCommentTextBlock(configId);
            spQuestions.Children.Add(answerComment);
        }

        private static BoxView GetBoxViewLine()
        {
            var boxview = new BoxView { HeightRequest = 1, BackgroundColor = Color.DimGray };
            return boxview;
        }

        public static StackLayout GetStackPanelVertical(string styleid, Color color)
        {
            var sp = new StackLayout
            {
                StyleId = styleid,
                BackgroundColor = color,
                Margin = new Thickness(0, 0, 0, 0),
                Orientation = StackOrientation.Vertical
            };
            return sp;
        }

        public static StackLayout GetStackPanelHorizontal(string styleid, Color color)
        {
            var sp = new StackLayout
            {
                StyleId = styleid,
                BackgroundColor = color,
                Margin = new Thickness(0, 0, 0, 0),
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand

            };
            return sp;
        }


        public static Label GetHeaderTextBlock(int id, string description)
        {
            var headerLabel = new Label
            {
                StyleId = $"header={id}",
                Margin = new Thickness(5, 5, 5, 10),
                Text = description,
                Style = (Style)Xamarin.Forms.Application.Current.Resources["DarkOrangeMediumBoldStyle"]
            };
            return headerLabel;
        }

        public static Label GetCommentLabelBlock(int id)
        {
            var answerLabel = new Label
            { Text = AppResources.LblComments };
            return answerLabel;
        }

        /// <summary>
        /// The StyleId "tbComment?Id={id}" is rebuilt in HandleSave to find this entry, so both
        /// formats must stay the same.
        /// </summary>
        public static Entry GetCommentTextBlock(int id)
        {
            var answerEntry = new Entry
            {
                TextColor = Color.DimGray,
                BackgroundColor = Color.WhiteSmoke,
                Placeholder = AppResources.LblComments,
                StyleId = $"tbComment?Id={id}"
            };

            return answerEntry;

        }

        /// <summary>
        /// Items are in the order NA, No, Yes. AddPickerWithViewModel maps the saved values -1, 0
        /// and 1 to indexes 0, 1 and 2.
        /// </summary>
        private static Picker AddPicker(int id)
        {

            var picker = new Picker
            {
                Title = AppResources.TxtPleaseSelect,
                StyleId = $"Group={id}",
                TextColor = Color.DimGray
            };
            var pickerList = new List<string>();
            pickerList.Add(AppResources.TxtNA);
            pickerList.Add(AppResources.TxtNo);
            pickerList.Add(AppResources.TxtYes);
            picker.ItemsSource = pickerList;
            return picker;
        }

        /// <summary>
        /// The "Group={id}" StyleId carries the config id that HandleSave parses back with
        /// GetSubstringFromName.
        /// </summary>
        private static Switch AddSwitch(int id)
        {

            var switchcontrol = new Switch
            {
                StyleId = $"Group={id}"
            };

            return switchcontrol;

        }

        private static SwitchLabelControl AddSwitchControl(int id)
        {

            var switchcontrol = new SwitchLabelControl
            {
                StyleId = $"Group={id}"
            };

            return switchcontrol;

        }


        /// <summary>
        /// Only a saved Answer of 1 turns the switch on. Any other value, such as 0 or -1, leaves
        /// it off.
        /// </summary>
        private static Switch AddSwitchWithViewModel(VehicleInspectionAnswer ans, VIQuestionConfig itemConfig)
        {
            var switchcontrol = new Switch
            {
                StyleId = $"Group={itemConfig.ConfigId}",
            };

            if (ans.Answer == 1)
            {
                switchcontrol.IsToggled = true;
            }
            return switchcontrol;
        }

        /// <summary>
        /// Same as AddSwitchWithViewModel, but it sets SwitchLabelControl.Value, which HandleSave
        /// reads.
        /// </summary>
        private static SwitchLabelControl AddSwitchWithViewModelControl(VehicleInspectionAnswer ans, VIQuestionConfig itemConfig)
        {
            var switchcontrol = new SwitchLabelControl
            {
                StyleId = $"Group={itemConfig.ConfigId}",
            };

            if (ans.Answer == 1)
            {
                switchcontrol.Value = true;
            }
            return switchcontrol;
        }

        private static Picker AddPickerWithViewModel(VehicleInspectionAnswer ans, VIQuestionConfig itemConfig)
        {


            var picker = new Picker
            {
                Title = AppResources.TxtPleaseSelect,
                StyleId = $"Group={itemConfig.ConfigId}",
                TextColor = Color.DimGray
            };
            var pickerList = new List<string>();
            pickerList.Add(AppResources.TxtNA);
            pickerList.Add(AppResources.TxtNo);
            pickerList.Add(AppResources.TxtYes);
            picker.ItemsSource = pickerList;
            // For example, a saved Answer of 0 selects index 1, which is No. Any value other than
            // -1, 0 or 1 leaves no item selected.
            switch (ans.Answer)
            {
                case -1:
                    picker.SelectedIndex = 0;
                    break;
                case 0:
                    picker.SelectedIndex = 1;
                    break;
                case 1:
                    picker.SelectedIndex = 2;
                    break;
            }
            return picker;
        }

        private static Picker GetQuestionToggleButtonsWithViewModel(VehicleInspectionAnswer ans, VIQuestionConfig itemConfig)
        {



            GetStackPanelVertical("answer", Color.WhiteSmoke);
            return AddPickerWithViewModel(ans, itemConfig);
        }

        private static Switch GetQuestionSwitchWithViewModel(VehicleInspectionAnswer ans, VIQuestionConfig itemConfig)
        {



            GetStackPanelVertical("answer", Color.WhiteSmoke);
            return AddSwitchWithViewModel(ans, itemConfig);
        }

        private static SwitchLabelControl GetQuestionSwitchWithViewModelControl(VehicleInspectionAnswer ans, VIQuestionConfig itemConfig)
        {



            GetStackPanelVertical("answer", Color.WhiteSmoke);
            return AddSwitchWithViewModelControl(ans, itemConfig);
        }
        public static Picker GetQuestionToggleButtons(int id)
        {

            GetStackPanelVertical("answer", Color.WhiteSmoke);
            return AddPicker(id);
        }


        public static Switch GetQuestionToggleButtonsSwitch(int id)
        {
            GetStackPanelVertical("answer", Color.WhiteSmoke);
            return AddSwitch(id);
        }


        public static SwitchLabelControl GetQuestionToggleButtonsSwitchControl(int id)
        {
            GetStackPanelVertical("answer",  Color.WhiteSmoke);
            return AddSwitchControl(id);
        }

        public static Label GetQuestionTextBlock(string description)
        {
            var questionLabel = new Label
            {
                Margin = new Thickness(5, 0, 0, 0),
                Text = description,
                VerticalTextAlignment = TextAlignment.Center
            };

            return questionLabel;
        }

        /// <summary>
        /// The save flow runs in this order: confirm, write answers, ask fit to drive, update the
        /// inspection status, then leave the page if _canContinue is still set.
        /// </summary>
        private async void BtnSave_OnClicked(object sender, System.EventArgs e)
        {
            _canContinue = true;
            if (_canContinue)
            {
                _canContinue = false;

                var msg = AppResources.TxtViConfirmContinue + Environment.NewLine + Environment.NewLine + AppResources.TxtViConfirmContinue2;
                // If the first confirmation is cancelled, nothing is saved and the page stays
                // open.
                if (await App.UserDialogs.ConfirmAsync(msg, AppResources.TxtConfirmation, AppResources.TxtContinue, AppResources.TxtCancel))
                {
                    await HandleSave();

                    var msg2 = AppResources.TxtConfirmFitToDrive + Environment.NewLine + Environment.NewLine + AppResources.TxtConfirmNotFitToDrive;
                    // The result is true when the user picks Yes, which UpdateVehicleInspection
                    // turns into VehicleStatusId 1.
                    var result = await App.UserDialogs.ConfirmAsync(msg2, AppResources.TxtVehicleConfirmation, AppResources.TxtYes, AppResources.TxtNo);
                    await UpdateVehicleInspection(result);
                    if (_canContinue)
                    {
                        // If the view model has close calls, the user is told before the page pops
                        // back to the root.
                        if (_viewModel.VICloseCalls.Count > 0)
                        {
                            await DisplayAlert(AppResources.TxtSystemInformation, AppResources.TxtSafetyInspectionToCloseCall, AppResources.TxtOk);
                        }
                        await Navigation.PopToRootAsync();
                    }
                }
            }
        }


        /// <summary>
        /// Marks the bound inspection as status "c" and records the fit-to-drive choice. Either
        /// choice sets _canContinue to true, which BtnSave_OnClicked checks next.
        /// </summary>
        private async Task UpdateVehicleInspection(bool result)
        {
            // BindingContext must hold a VehicleInspection; otherwise the cast throws
            // InvalidCastException.
            var item = (VehicleInspection)BindingContext;
            item.Status = "c";
            if (result)
            {
                item.VehicleStatusId = 1; //Ok to drive
                _canContinue = true;
            }
            else
            {
                item.VehicleStatusId = 2; //Stop the vehicle 
                _canContinue = true;
            }

            // Any exception from Update is caught and dropped, so the caller goes on as if the
            // update succeeded.
            try
            {
                await _viController.Update(item);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Rebuilds answers from the controls on screen, then merges them into the view model and
        /// saves. It counts the "horizontal-answer" rows and collects one Answer for each
        /// SwitchLabelControl found inside them.
        /// </summary>
        public async Task HandleSave()
        {
            // Only StackLayout children are walked here. Comment entries are direct Entry children
            // and are looked up separately for each question.
            IEnumerable<StackLayout> ChildrenCollection = spQuestions.Children.OfType<StackLayout>();
            var answers = new List<Answer>();
            var answerCount = 0;
            var currentHeaderId = 0;
            foreach (var node in ChildrenCollection)
            {

                var question = node.Children;
                if (node.StyleId == "horizontal-answer")
                {
                    answerCount++;
                    var answer = new Answer();
                    foreach (var qElement in question)
                    {
                        // This is an exact type match, so a control derived from
                        // SwitchLabelControl would not be read.
                        if (qElement.GetType() == typeof(SwitchLabelControl))
                        {
                            var control = (SwitchLabelControl)qElement;

                            // StyleId holds "Group=<config id>" with nothing after the id, so a "?"
                            // is appended to give GetSubstringFromName an end marker.
                            var qid = int.Parse(GetSubstringFromName(control.StyleId + "?", "Group="));
                            var headerId = currentHeaderId;
                            // An off switch saves 0 and an on switch saves 1. This path never
                            // produces the -1 value that the picker uses for NA.
                            var answerValue = 0;
                            if (control.Value)
                            {
                                answerValue = 1;
                            }
                            var txtBoxName = $"tbComment?Id={qid}";
                            // Finds the comment Entry whose StyleId matches the one
                            // GetCommentTextBlock built for this config id.
                            var tb = spQuestions.Children.OfType<Entry>().FirstOrDefault(
                                p => p.StyleId == txtBoxName);
                            var txtComment = tb.Text;
                            answer.ConfigId = qid;
                            answer.AnswerInt = answerValue;
                            answer.Comment = txtComment;
                            answer.HeaderId = headerId;
                            answers.Add(answer);
                        }
                    }
                }
            }
            // The number of rows is compared with the number of answers collected. If they differ,
            // nothing is saved and _canContinue is cleared.
            if (answers.Count != answerCount)
            {
                _canContinue = false;
                await DisplayAlert(AppResources.TxtSystemInformation, AppResources.TxtPleaseSelectForAllQuestion, AppResources.TxtOk);
            }
            else
            {
                foreach (var answer in answers)
                {
                    // An answer already loaded for this config and inspection is updated in place.
                    // Otherwise a new one is added with a fresh GUID as UniqueId.
                    var vIAnswer = _viewModel.VehicleInspectionAnswers.FirstOrDefault(t => t.ConfigId == answer.ConfigId && t.VehicleInspectionId == _id);
                    if (vIAnswer != null)
                    {
                        vIAnswer.Answer = answer.AnswerInt;
                        vIAnswer.Comments = answer.Comment;
                    }
                    else
                    {
                        var newAnswer = new VehicleInspectionAnswer
                        {
                            VehicleInspectionId = _id,
                            ConfigId = answer.ConfigId,
                            Answer = answer.AnswerInt,
                            Comments = answer.Comment,
                            UniqueId = Guid.NewGuid().ToString()
                        };
                        _viewModel.VehicleInspectionAnswers.Add(newAnswer);
                    }

                }
                // The save is called only after every on-screen answer has been merged into
                // VehicleInspectionAnswers.
                await _viewModel.Save();
            }
        }

        /// <summary>
        /// Returns the text between startString and the next "?". For example, with "Group=12?",
        /// startPosition is 0 + 6 = 6, endPosition is 8, and the result is "12". If no "?" follows,
        /// IndexOf returns -1 and Substring throws.
        /// </summary>
        public static string GetSubstringFromName(string s, string startString)
        {
            var startPosition = s.IndexOf(startString) + startString.Length;
            var endPosition = s.IndexOf("?", startPosition);
            return s.Substring(startPosition, endPosition - startPosition);
        }

        #endregion Methods

        /// <summary>
        /// Holds one row's values between reading the controls in HandleSave and merging them into
        /// VehicleInspectionAnswer records.
        /// </summary>
        public class Answer
        {
            public int ConfigId { get; set; }
            public int AnswerInt { get; set; }
            public int HeaderId { get; set; }
            public string Comment { get; set; }
        }
    }
}
