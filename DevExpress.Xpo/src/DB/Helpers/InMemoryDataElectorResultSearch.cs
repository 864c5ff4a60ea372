/*
 * Filters a child elector's result set in place, keeping only the rows that fit the criteria and
 * returning that same set object.
 */
namespace DevExpress.Xpo.DB.Helpers {
    using DevExpress.Data;
    using DevExpress.Data.Filtering;
    using DevExpress.Data.Filtering.Helpers;
    using DevExpress.Xpo;
    using DevExpress.Xpo.Helpers;

    public class InMemoryDataElectorResultSearch : IInMemoryDataElector {
        readonly IInMemoryDataElector inputData;
        readonly CriteriaOperator criteria;
        public InMemoryDataElectorResultSearch(IInMemoryDataElector inputData, CriteriaOperator criteria) {
            this.inputData = inputData;
            this.criteria = criteria;
        }
        public InMemoryComplexSet Process(InMemoryDataElectorContextDescriptor descriptor) {
            InMemoryComplexSet result = inputData.Process(descriptor);
            ExpressionEvaluator eval = new QuereableExpressionEvaluator(descriptor, criteria, descriptor.CaseSensitive, descriptor.CustomFunctions);
            int removeStart = 0;
            int removeLen = 0;
            // Consecutive non-fitting rows are gathered into one run and removed with a single
            // call once a fitting row follows. Then i moves back by the run length so it points at
            // that fitting row again. Example: for rows fit, no, no, fit, the run at i 3 is
            // removeStart 1, removeLen 2; RemoveRange(1, 2) leaves the last row at index 1, and i
            // becomes 1.
            for(int i = 0; i < result.Count; i++) {
                if(!eval.Fit(result[i])) {
                    if(removeLen == 0)
                        removeStart = i;
                    removeLen++;
                    continue;
                }
                else {
                    if(removeLen > 0) {
                        if(removeLen == 1) {
                            result.RemoveAt(removeStart);
                            i--;
                        }
                        else {
                            result.RemoveRange(removeStart, removeLen);
                            i -= removeLen;
                        }
                        removeLen = 0;
                    }
                }
            }
            // A run that reaches the end of the set is not removed inside the loop, so it is
            // removed here.
            if(removeLen > 0) {
                if(removeLen == 1)
                    result.RemoveAt(removeStart);
                else
                    result.RemoveRange(removeStart, removeLen);
            }
            return result;
        }
    }
}
