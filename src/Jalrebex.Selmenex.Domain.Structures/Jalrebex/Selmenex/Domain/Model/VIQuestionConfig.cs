/*
 * Same flattened shape as SIQuestionConfig, for VI: config, header and question ids, with the
 * question and header descriptions.
 */
namespace Jalrebex.Selmenex.Domain.Model
{
    public class VIQuestionConfig
    {
        public int ConfigId { get; set; }

        public int HeaderId { get; set; }

        public int QuestionId { get; set; }

        public string QuestionDescription { get; set; }

        public string HeaderDescription { get; set; }
    }
}
