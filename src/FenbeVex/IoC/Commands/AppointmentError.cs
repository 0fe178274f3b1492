namespace FenbeVex.IoC.Commands
{
    /// <summary>
    /// A command on a romantic appointment slot can't run.
    /// </summary>
    public class AppointmentError : CommandError
    {
        public AppointmentError(ErrorCode code, string message) : base(code, message)
        {
        }
    }
}
