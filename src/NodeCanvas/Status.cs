namespace NodeCanvas
{
    ///<summary>Status enum</summary>
    public enum Status { Failure, Success, Running, Resting, Error, Optional }

}
