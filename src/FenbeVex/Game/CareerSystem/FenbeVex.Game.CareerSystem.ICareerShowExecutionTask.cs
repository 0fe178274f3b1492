using FenbeVex.Patterns;

namespace FenbeVex.Game.CareerSystem
{
    /// <summary>
    /// Task that shows Show Resources & Execution screen
    /// </summary>
    public interface ICareerShowExecutionTask: ISimpleTask
    {
        /// <summary>Show title for job</summary>
        string JobTitle { set; }

        /// <summary>Show description for job</summary>
        string JobDescription { set; }

        /// <summary>Career type of job</summary>
        CareerType JobType { set; }
    }
}
