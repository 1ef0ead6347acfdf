/*
 * Builds a safety inspection questionnaire in code inside the spQuestions layout, then reads the
 * answers back out of that layout to save them. SetPage loads the view model for one inspection.
 * It renders either the saved answers followed by any header sections that still have none, or
 * every question of the chosen headers. Each question becomes a fixed sequence of views: a
 * question row, an answer row holding a Picker, and a comment Entry. The StyleId strings on those
 * views carry the header and config ids that HandleSave parses back. HandleSave depends on that
 * layout order and on those StyleId formats, so changes to the builders must keep them in step.
 */
using Acr.UserDialogs;
using Jalrebex.Selmenex.Domain.Model;
using Jalrebex.Selmenex.Domain.Sqlite;
using Jalrebex.Selmenex.Resx;
using Jalrebex.Selmenex.ViewModel.SafetyInspections;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static Xamarin.Forms.Label;


namespace Jalrebex.Selmenex.View.SafetyInspections
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public sealed partial class SafetyInspectionQuestions : ContentPage
    {
        /// <summary>
        /// Id of the inspection passed to SetPage. It is stamped on new answers and used to match
        /// existing ones.
        /// </summary>
        private int _id;

        /// <summary>
        /// Header ids still to render as blank questions. ConfigureFromViewModel removes the
        /// headers it has already rendered from saved answers.
        /// </summary>
        private List<int> _headerIdList = new List<int>();
        private SafetyInspectionQuestionsListViewModel _viewModel;

        /// <summary>
        /// One row read back from the layout: the config id, the answer code (-1 N/A, 0 No, 1 Yes),
        /// its header and the comment text.
        /// </summary>
        public class Answer
        {
            public int ConfigId { get; set; }
            public int AnswerInt { get; set; }
            public int HeaderId { get; set; }
            public string Comment { get; set; }
        }

        /// <summary>
        /// Reset to true before each save and set to false by HandleSave when some question has no
        /// selection, so the callers know not to navigate.
        /// </summary>
        private bool _canContinue = true;

        /// <summary>
        /// ids is a comma-separated list such as "3,7", which gives header ids 3 and 7. int.Parse
        /// throws on any non-numeric piece. A null string leaves the list empty, so Configure
        /// renders nothing.
        /// </summary>
        public SafetyInspectionQuestions(string ids)
        {
            InitializeComponent();
            FlowDirection = Xamarin.Forms.Device.FlowDirection;
            _viewModel = new SafetyInspectionQuestionsListViewModel();

            var idList = new List<int>();

            if (ids != null)
            {
                foreach (var id in ids.Split(','))
                {
                    idList.Add(int.Parse(id));
                }

                _headerIdList = idList;
            }
        }

        protected override void OnAppearing()
        {
        }

        /// <summary>
        /// All content is built here, not in OnAppearing. The page stays empty until a caller
        /// awaits SetPage with the inspection.
        /// </summary>
        public async System.Threading.Tasks.Task SetPage(SafetyInspection item)
        {
            App.UserDialogs.ShowLoading();

            spQuestions.Children.Clear();
            _id = item.SafetyInspectionId;

            // The view model must be configured first, because both render paths read its
            // SIQuestionConfigs and SafetyInspectionAnswers.
            await _viewModel.Configure(item.SafetyInspectionId, _headerIdList);

            // Saved answers mean this is an edit. Otherwise every question of the selected headers
            // is rendered blank.
            if (_viewModel.SafetyInspectionAnswers.Count > 0)
            {
                ManageEdit();
            }
            else
            {
                ManageNew();
            }

            App.UserDialogs.HideLoading();
        }

        private void ManageNew()
        {
            Configure();
        }

        private void ManageEdit()
        {
            ConfigureFromViewModel();
            // Headers left in the list after ConfigureFromViewModel had no saved answers, so they
            // are appended as blank questions below the saved ones.
            if (_headerIdList.Count > 0)
                Configure();
        }

        /// <summary>
        /// Renders one question per saved answer, looking up its config by ConfigId. The picker is
        /// preselected and the comment is prefilled from the answer.
        /// </summary>
        private void ConfigureFromViewModel()
        {
            var lastHeaderId = 0;

            foreach (var ans in _viewModel.SafetyInspectionAnswers)
            {
                var itemConfig = _viewModel.SIQuestionConfigs.FirstOrDefault(p => p.ConfigId == ans.ConfigId);

                // A header section is added only when the header id changes from the previous
                // answer. This assumes answers of one header arrive together.
                if (itemConfig.HeaderId != lastHeaderId)
                {
                    // Removing the header here stops the later Configure call from rendering it a
                    // second time.
                    _headerIdList.Remove(itemConfig.HeaderId);
                    AddHeaderSection(itemConfig.HeaderId, itemConfig.HeaderDescription);
                }

                Label lblQ = new Label
                {
                    FontSize = 18,
                    Text = "Q",
                    FontAttributes = FontAttributes.Bold,
                    TextColor = Color.DimGray,
                    VerticalTextAlignment = TextAlignment.Center
                };

                var lblQuestion = AddQuestionDescription(itemConfig.QuestionDescription);
                var q = AddAnswerOptionsForViewModel(ans, itemConfig);

                StackLayout spA = GetStackPanelVertical("", Color.Transparent);
                Label lblA = new Label
                {
                    TextColor = Color.DimGray,
                    FontSize = 18,
                    Text = "A",
                    FontAttributes = FontAttributes.Bold,
                    VerticalTextAlignment = TextAlignment.Center
                };
                spA.Children.Add(lblA);

                // The question row's StyleId is not read by HandleSave. Only "header" and
                // "horizontal-answer" rows are parsed.
                StackLayout spQ = GetStackPanelHorizontal("horizontal-question", Color.Transparent);
                spQ.Children.Add(lblQ);
                spQ.Children.Add(lblQuestion);
                spQuestions.Children.Add(spQ);

                StackLayout spAns = GetStackPanelHorizontal("horizontal-answer", Color.Transparent);
                spAns.Children.Add(lblA);
                spAns.Children.Add(q);
                spQuestions.Children.Add(spAns);

                // The comment Entry is added straight to spQuestions, not inside the answer row.
                // HandleSave finds it by StyleId among spQuestions' direct children.
                AddAnswerCommentWithViewModel(ans, itemConfig.ConfigId);

                lastHeaderId = itemConfig.HeaderId;
            }
        }

        /// <summary>
        /// Renders blank questions only for configs whose HeaderId is still in _headerIdList. A
        /// header section opens each time the header id changes.
        /// </summary>
        public void Configure()
        {
            var lastHeaderId = 0;

            foreach (var itemConfig in _viewModel.SIQuestionConfigs.Where(t => _headerIdList.Contains(t.HeaderId)))
            {
                if (itemConfig.HeaderId != lastHeaderId)
                    AddHeaderSection(itemConfig.HeaderId, itemConfig.HeaderDescription);
                
                Label lblQ = new Label
                {
                    FontSize = 20,
                    Text = "Q",
                    TextColor = Color.DimGray,
                    FontAttributes = FontAttributes.Bold,
                    VerticalTextAlignment = TextAlignment.Center
                };

                var lblquestion = AddQuestionDescription(itemConfig.QuestionDescription);
                var ic = AddAnswerOptions(itemConfig.ConfigId);

                StackLayout spA = GetStackPanelVertical("", Color.White);
                Label lblA = new Label
                {
                    TextColor = Color.DimGray,
                    FontSize = 20,
                    Text = "A",
                    FontAttributes = FontAttributes.Bold,
                    VerticalTextAlignment = TextAlignment.Center
                };
                spA.Children.Add(lblA);

                StackLayout spQ = GetStackPanelHorizontal("horizontal", Color.White);
                spQ.Children.Add(lblQ);
                spQ.Children.Add(lblquestion);
                spQuestions.Children.Add(spQ);

                StackLayout spAns = GetStackPanelHorizontal("horizontal-answer", Color.White);
                spAns.Children.Add(lblA);
                spAns.Children.Add(ic);
                spQuestions.Children.Add(spAns);

                // The comment box carries the same config id as the picker, so HandleSave can pair
                // them.
                AddAnswerComment(itemConfig.ConfigId);
                lastHeaderId = itemConfig.HeaderId;
            }
        }

        private void AddHeaderSection(int headerId, string description)
        {
            // The "header" StyleId on this layout is what HandleSave checks to read the current
            // header id from the label inside.
            StackLayout spH = GetStackPanelVertical("header", Color.WhiteSmoke);
            Label lblH = GetHeaderTextBlock(headerId, description);
            spH.Children.Add(lblH);
            spQuestions.Children.Add(spH);
        }

        private static Label AddQuestionDescription(string questionDescription)
        {
            return GetQuestionTextBlock(questionDescription);
        }

        private static Picker AddAnswerOptionsForViewModel(SafetyInspectionAnswer ans, SIQuestionConfig itemConfig)
        {
            return GetQuestionToggleButtonsWithViewModel(ans, itemConfig);
        }

        private static Picker AddAnswerOptions(int configId)
        {
            return GetQuestionToggleButtons(configId);
        }

        private void AddAnswerCommentWithViewModel(SafetyInspectionAnswer ans, int configId)
        {
            Entry txt = GetCommentTextBlock(configId);
            txt.Text = ans.Comments;
            spQuestions.Children.Add(txt);
        }

        private void AddAnswerComment(int configId)
        {
            Entry txt = GetCommentTextBlock(configId);
            spQuestions.Children.Add(txt);
        }

        private static BoxView GetBoxViewLine()
        {
            BoxView boxLine = new BoxView
            {
                HeightRequest = 1,
                BackgroundColor = Color.DimGray
            };
            return boxLine;
        }

        public static StackLayout GetStackPanelVertical(string styleid, Color color)
        {
            StackLayout stackLayout = new StackLayout
            {
                StyleId = styleid,
                BackgroundColor = color,
                Margin = new Thickness(0, 0, 0, 0),                
                Orientation = StackOrientation.Vertical
            };

            return stackLayout;
        }

        public static StackLayout GetStackPanelHorizontal(string styleid, Color color)
        {
            StackLayout stackLayout = new StackLayout()
            {
                StyleId = styleid,
                BackgroundColor = color,
                Margin = new Thickness(0, 0, 0, 0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Horizontal
            };

            return stackLayout;
        }

        public static Label GetHeaderTextBlock(int id, string description)
        {
            // "header={id}" is parsed back in HandleSave by taking the text after the last '='
            // character, for example "header=12" gives 12.
            Label tb = new Label
            {
                StyleId = $"header={id}",
                Margin = new Thickness(5, 5, 5, 10),
                Text = description,
                Style = (Style)Xamarin.Forms.Application.Current.Resources["DarkOrangeMediumBoldStyle"]
            };

            return tb;
        }

        public static Label GetCommentLabelBlock(int id)
        {
            Label lb = new Label
            {
                Text = AppResources.LblComments
            };

            return lb;
        }

        public static Entry GetCommentTextBlock(int id)
        {
            // The "tbComment?Id={id}" format is rebuilt verbatim in HandleSave to find this Entry,
            // so both must change together.
            Entry tb = new Entry
            {
                TextColor = Color.DimGray,
                BackgroundColor = Color.WhiteSmoke,
                Placeholder = AppResources.LblComments,
                StyleId = $"tbComment?Id={id}" //this has to be coded in there to allow for configs of clossures
            };
            return tb;
        }

        private static Picker AddPicker(int id)
        {
            // The item order fixes the index mapping used on load and on save: index 0 is N/A
            // (-1), index 1 is No (0), index 2 is Yes (1).
            var items = new List<string>();
            items.Add(AppResources.TxtNA);
            items.Add(AppResources.TxtNo);
            items.Add(AppResources.TxtYes);

            var picker = new Picker
            {
                Title = AppResources.TxtPleaseSelect,
                StyleId = $"Group={id}", //has to be encoded in here so it can look up any comments
                TextColor = Color.DimGray,
                ItemsSource = items
            };

            return picker;
        }

        private static Picker AddPickerWithViewModel(SafetyInspectionAnswer ans, SIQuestionConfig itemConfig)
        {
            var items = new List<string>();
            items.Add(AppResources.TxtNA);
            items.Add(AppResources.TxtNo);
            items.Add(AppResources.TxtYes);

            var picker = new Picker
            {
                Title = AppResources.TxtPleaseSelect,
                StyleId = $"Group={itemConfig.ConfigId}",//has to be encoded in here so it can look up any comments
                TextColor = Color.DimGray,
                ItemsSource = items
            };

            // A stored answer outside -1, 0 and 1 leaves the picker unselected, so saving reports
            // the question as unanswered.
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

        private static Picker GetQuestionToggleButtonsWithViewModel(SafetyInspectionAnswer ans, SIQuestionConfig itemConfig)
        {
            GetStackPanelVertical("answer", Color.WhiteSmoke);
            return AddPickerWithViewModel(ans, itemConfig);
        
        }

        public static Picker GetQuestionToggleButtons(int id)
        {
            GetStackPanelVertical("answer", Color.WhiteSmoke);
            return AddPicker(id);
        }

        public static Label GetQuestionTextBlock(string description)
        {
            var tb = new Label
            {               
                Margin = new Thickness(5, 0, 0, 0),
                Text = description,
                VerticalTextAlignment = TextAlignment.Center,
            };

            return tb;
        }

        private async void BtnSave_OnClicked(object sender, EventArgs e)
        {
            // HandleSave(true) may create close calls. The page returns to the root only if every
            // question was answered.
            _canContinue = true;
            await HandleSave(true);
            if (_canContinue)
            {
                await Navigation.PopToRootAsync();
            }
                
        }

        private async void ToolbarImagesButton_OnClicked(object sender, EventArgs e)
        {
            _canContinue = true;
            // Saves without creating close calls. It then opens the image list for the inspection
            // held in this page's BindingContext, and only if every question was answered.
            await HandleSave(false);
            if (_canContinue)
            {
                SafetyInspection si = (SafetyInspection)BindingContext;
                var il = new SafetyInspectionImageList();
                (il.BindingContext as SafetyInspectionImageListViewModel).ParentSafetyInspection = si;
                await Navigation.PushAsync(il);
            }
            
        }


        /// <summary>
        /// Walks the direct StackLayout children of spQuestions in order. The most recent header
        /// row sets headerId, and each "horizontal-answer" row counts as one question. The answers
        /// are either rejected as incomplete or merged into the view model and saved.
        /// </summary>
        public async System.Threading.Tasks.Task HandleSave(bool createCCs)
        {
            var ss = spQuestions.Children.OfType<StackLayout>();

            var answerList = new List<Answer>();
            var numberOfQuestions = 0;
            var headerId = 0;
            foreach (var s in ss)
            {
                var cl = s.Children;
                if (s.StyleId == "header")
                {
                    foreach (var v in cl)
                    {
                        // For example, a header label with StyleId "header=12" makes headerId 12
                        // for all answer rows that follow it until the next header.
                        headerId = int.Parse(v.StyleId.Substring(v.StyleId.LastIndexOf('=') + 1));
                    }
                }

                if (s.StyleId == "horizontal-answer")
                {
                    numberOfQuestions++;

                    var answer = new Answer();

                    foreach (var v in cl)
                    {
                        if (v.GetType() == typeof(Picker))
                        {
                            var pk = (Picker)v;

                            var styleId = v.StyleId;

                            // An unselected picker has SelectedIndex -1. It adds no answer but
                            // still counts as a question, which is how an incomplete form is
                            // detected.
                            if (pk.SelectedIndex > -1)
                            {
                                // "?" is appended because GetSubstringFromName reads up to the
                                // next '?'. For example, "Group=12" becomes "Group=12?" and yields
                                // 12.
                                var cfg = int.Parse(GetSubstringFromName(styleId + "?", "Group="));

                                int questionAnswer = -1;
                                // The reverse of the mapping in AddPickerWithViewModel: index 0
                                // gives -1, index 1 gives 0, index 2 gives 1.
                                switch (pk.SelectedIndex)
                                {
                                    case 0:
                                        questionAnswer = -1;
                                        break;
                                    case 1:
                                        questionAnswer = 0;
                                        break;
                                    case 2:
                                        questionAnswer = 1;
                                        break;
                                }

                                var txtBoxName = $"tbComment?Id={cfg}";
                                var txt = spQuestions.Children.OfType<Entry>().FirstOrDefault(p => p.StyleId == txtBoxName);
                                var comment = txt.Text;

                                answer.ConfigId = cfg;
                                answer.AnswerInt = questionAnswer;
                                answer.Comment = comment;
                                answer.HeaderId = headerId;

                                answerList.Add(answer);
                            }
                        }
                    }
                }
            }

            // Any question left unselected blocks the whole save. Nothing is written to the view
            // model and _canContinue stops the caller's navigation.
            if (answerList.Count != numberOfQuestions)
            {
                _canContinue = false;
                await DisplayAlert(AppResources.TxtSystemInformation, AppResources.TxtPleaseSelectForAllQuestion, AppResources.TxtOk);
            }
            else
            {
                foreach (var answer in answerList)
                {
                    // Answers are matched on ConfigId and inspection id. A match is updated in
                    // place, and anything else is added as a new answer with a fresh GUID as
                    // UniqueId.
                    var foundAnswer = _viewModel.SafetyInspectionAnswers.FirstOrDefault(t => t.ConfigId == answer.ConfigId && t.SafetyInspectionId == _id);

                    if (foundAnswer != null)
                    {
                        foundAnswer.Answer = answer.AnswerInt;
                        foundAnswer.Comments = answer.Comment;
                    }
                    else
                    {
                        var item = new SafetyInspectionAnswer
                        {
                            SafetyInspectionId = _id,
                            ConfigId = answer.ConfigId,
                            Answer = answer.AnswerInt,
                            Comments = answer.Comment,
                            HeaderId = answer.HeaderId,
                            UniqueId = Guid.NewGuid().ToString()
                        };

                        _viewModel.SafetyInspectionAnswers.Add(item);
                    }
                }


                // createCCs is passed through to the view model, which fills SICloseCalls during
                // the save.
                await _viewModel.Save(createCCs);

                if (_viewModel.SICloseCalls.Count > 0 & createCCs)//need to do this after save otherwise no close call Id
                {
                    await DisplayAlert(AppResources.TxtSystemInformation, AppResources.TxtSafetyInspectionToCloseCall, AppResources.TxtOk);
                }
            }
        }

        public static string GetSubstringFromName(string s, string startString)
        {
            // Returns the text between the end of startString and the next '?' after it. For
            // example, s "tbComment?Id=5?" with startString "Id=" gives start 13 and end 14,
            // returning "5".
            var start = s.IndexOf(startString) + startString.Length;
            var end = s.IndexOf("?", start);

            return s.Substring(start, end - start);
        }
        
    }
}
