/*
 * Joins two already-computed in-memory result sets by testing a criteria against every pair of
 * left and right rows. Both child electors are processed first. The right set's tables are then
 * appended to the left set, and the left set is rewritten in place. For an inner join, unmatched
 * left rows are dropped. The first matching right row is written into the left row itself, and
 * each further match produces an extra row added after the scan. The returned set is the left
 * child's set, not a new one.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace DevExpress.Xpo.DB.Helpers {
    using DevExpress.Data.Filtering;
    using DevExpress.Data.Filtering.Helpers;
    using DevExpress.Xpo;
    using DevExpress.Xpo.Helpers;

    public class InMemoryDataElectorResultJoinSearch : IInMemoryDataElector {
        readonly IInMemoryDataElector inputDataLeft;
        readonly IInMemoryDataElector inputDataRight;
        readonly CriteriaOperator criteria;
        readonly JoinType joinType;
        public InMemoryDataElectorResultJoinSearch(IInMemoryDataElector inputDataLeft, IInMemoryDataElector inputDataRight, CriteriaOperator criteria, JoinType joinType) {
            this.inputDataLeft = inputDataLeft;
            this.inputDataRight = inputDataRight;
            this.criteria = criteria;
            this.joinType = joinType;
        }
        public InMemoryComplexSet Process(InMemoryDataElectorContextDescriptor descriptor) {
            InMemoryComplexSet resultLeft = inputDataLeft.Process(descriptor);
            InMemoryComplexSet resultRight = inputDataRight.Process(descriptor);
            ExpressionEvaluator eval = new QuereableExpressionEvaluator(descriptor, criteria, descriptor.CaseSensitive, descriptor.CustomFunctions);
            int tablesLeftCount = resultLeft.TableCount;
            int tablesRightCount = resultRight.TableCount;
            ReadOnlyCollection<string> aliases = resultRight.GetAliasList();
            ReadOnlyCollection<InMemoryTable> tables = resultRight.GetTableList();
            // AddRowToRow writes right table i to slot tablesLeftCount + i, which matches the
            // order in which these tables are added here.
            for(int i = 0; i < aliases.Count; i++)
                resultLeft.AddTable(aliases[i], tables[i]);
            int removeStart = 0;
            int removeLen = 0;
            List<InMemoryComplexRow> newRows = new List<InMemoryComplexRow>();
            for(int x = 0; x < resultLeft.Count; x++) {
                InMemoryComplexRow rowLeft = resultLeft[x];
                List<InMemoryComplexRow> rowsFit = null;
                for(int y = 0; y < resultRight.Count; y++) {
                    if(eval.Fit(new InMemoryDataElectorContextSource(rowLeft, resultRight[y]))) {
                        if(rowsFit == null)
                            rowsFit = new List<InMemoryComplexRow>();
                        rowsFit.Add(resultRight[y]);
                    }
                }
                // For an inner join, consecutive unmatched rows are gathered into one run
                // (removeStart, removeLen) so they can be deleted with one call. For any other
                // join type, the left row stays, with its right-hand slots not filled here.
                if(rowsFit == null) {
                    if(joinType == JoinType.Inner) {
                        if(removeLen == 0)
                            removeStart = x;
                        removeLen++;
                    }
                    continue;
                }
                else {
                    // The pending run is removed once a matching row follows, and x moves back by
                    // the run length so it points at that row again. Example: with rows A, B, C, D
                    // where B and C are unmatched, at x 3 the run is removeStart 1, removeLen 2;
                    // after RemoveRange(1, 2), D sits at index 1 and x becomes 1.
                    if(removeLen > 0) {
                        if(removeLen == 1) {
                            resultLeft.RemoveAt(removeStart);
                            x--;
                        }
                        else {
                            resultLeft.RemoveRange(removeStart, removeLen);
                            x -= removeLen;
                        }
                        removeLen = 0;
                                
                    }
                    // Matches after the first become copies of rowLeft collected in newRows. The
                    // loop runs down to index 0, so the copies are made before rowLeft itself
                    // takes the first match. Three matches give two new rows plus the updated
                    // original.
                    for(int i = rowsFit.Count - 1; i >= 0; i--) {
                        if(i == 0) {
                            AddRowToRow(rowLeft, rowsFit[i], tablesLeftCount, tablesRightCount);
                            break;
                        }
                        InMemoryComplexRow newRow = new InMemoryComplexRow(rowLeft);
                        AddRowToRow(newRow, rowsFit[i], tablesLeftCount, tablesRightCount);
                        newRows.Add(newRow);
                    }
                }
            }
            // A run that reaches the end of the set is never flushed inside the loop, so it is
            // removed here.
            if(removeLen > 0) {
                if(removeLen == 1)
                    resultLeft.RemoveAt(removeStart);
                else
                    resultLeft.RemoveRange(removeStart, removeLen);
            }
            // Extra match rows go after all original rows, not next to the row they came from.
            resultLeft.AddRows(newRows);
            return resultLeft;
        }
        /// <summary>
        /// Copies the first rightCount table slots of rightRow into leftRow, starting at slot
        /// leftCount.
        /// </summary>
        static void AddRowToRow(InMemoryComplexRow leftRow, InMemoryComplexRow rightRow, int leftCount, int rightCount) {
            for(int i = 0; i < rightCount; i++) {
                leftRow[leftCount + i] = rightRow[i];
            }
        }
    }
}
