namespace BelneNor {
    public partial class MbOperationResults { }
}
