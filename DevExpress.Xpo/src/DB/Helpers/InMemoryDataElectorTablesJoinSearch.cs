/*
 * Joins two in-memory tables into a new complex set that holds both tables. Indexes narrow the
 * rows read from each side before the full criteria is checked on each candidate pair. The
 * constructor asks IndexFinder for index keys on each side and records whether those keys contain
 * query operands, meaning values taken from the current row of the other table. Process picks the
 * left outer path, or the inner path for any other join type. Each path either enumerates both
 * candidate sets on their own or walks one side and looks up rows of the other side for each row.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Runtime.CompilerServices;

namespace DevExpress.Xpo.DB.Helpers {
    using DevExpress.Data.Filtering;
    using DevExpress.Data.Filtering.Helpers;
    using DevExpress.Xpo;
    using DevExpress.Xpo.Helpers;

    public class InMemoryDataElectorTablesJoinSearch : IInMemoryDataElector {
        readonly string tableLeftAlias;
        readonly InMemoryTable tableLeft;
        readonly string tableRightAlias;
        readonly InMemoryTable tableRight;
        readonly CriteriaOperator criteria;
        readonly JoinType joinType;
        readonly IndexFinderResult keysLeft;
        readonly IndexFinderResult keysRight;
        readonly InMemoryIndexWrapper[] indexListLeft;
        readonly InMemoryIndexWrapper[] indexListRight;
        readonly bool queryOperandDetectedRight;
        readonly bool queryOperandDetectedLeft;

        /// <summary>
        /// Only the left side is checked: a null left table or a null or empty left alias raises
        /// ArgumentNullException.
        /// </summary>
        public InMemoryDataElectorTablesJoinSearch(string tableLeftAlias, InMemoryTable tableLeft, string tableRightAlias, InMemoryTable tableRight, CriteriaOperator criteria, JoinType joinType) {
            if(tableLeft == null || string.IsNullOrEmpty(tableLeftAlias))
                throw new ArgumentNullException();
            this.tableLeftAlias = tableLeftAlias;
            this.tableLeft = tableLeft;
            this.tableRightAlias = tableRightAlias;
            this.tableRight = tableRight;
            this.criteria = criteria;
            this.joinType = joinType;
            keysLeft = new IndexFinder(tableLeftAlias, tableLeft, joinType == JoinType.Inner).Find(criteria);
            indexListLeft = IndexFinder.GetIndexList(tableLeft, keysLeft);
            queryOperandDetectedLeft = IndexFinder.HasQueryOperand(keysLeft);
            // The right finder's boolean argument depends on queryOperandDetectedLeft, so the left
            // side must be analysed first. That argument is true for a left outer join or when the
            // left keys hold no query operand.
            keysRight = new IndexFinder(tableRightAlias, tableRight, joinType == JoinType.LeftOuter || !queryOperandDetectedLeft).Find(criteria);
            indexListRight = IndexFinder.GetIndexList(tableRight, keysRight);
            queryOperandDetectedRight = IndexFinder.HasQueryOperand(keysRight);
        }
        public InMemoryComplexSet Process(InMemoryDataElectorContextDescriptor descriptor) {
            // Any join type other than LeftOuter goes through the inner path, not only Inner.
            if(joinType != JoinType.LeftOuter)
                return ProcessIfInnerJoin(descriptor);
            else
                return ProcessIfLeftJoin(descriptor);
        }
        InMemoryComplexSet ProcessIfLeftJoin(InMemoryDataElectorContextDescriptor descriptor) {
            // Every left row must be read without reference to right rows, so left keys holding a
            // query operand make this path throw InMemorySetException.
            if(queryOperandDetectedLeft)
                throw new InMemorySetException(Res.GetString("InMemoryFull_WrongIndexInfo"));
            ExpressionEvaluator eval = new QuereableExpressionEvaluator(descriptor, criteria, descriptor.CaseSensitive, descriptor.CustomFunctions);
            InMemoryComplexSet resultSet = new InMemoryComplexSet();
            int tableLeftIndex = resultSet.AddTable(tableLeftAlias, tableLeft);
            int tableRightIndex = resultSet.AddTable(tableRightAlias, tableRight);
            IEnumerable<InMemoryRow> leftRows = GetRows(keysLeft, indexListLeft, tableLeft);
            // When the right keys hold only constants, the right candidates are fetched once and
            // rescanned for each left row.
            if(!queryOperandDetectedRight) {
                IEnumerable<InMemoryRow> rows = GetRows(keysRight, indexListRight, tableRight);
                foreach(InMemoryRow rowL in leftRows) {
                    bool hasFit = false;
                    foreach(InMemoryRow rowR in rows) {
                        if(AddRow(eval, resultSet, tableLeftIndex, tableRightIndex, rowL, rowR))
                            hasFit = true;
                    }
                    // A left row with no fitting right row is still added, alone in its table
                    // slot.
                    if(!hasFit)
                        resultSet.AddNewRow(tableLeftIndex, rowL);
                }
            }
            else {
                // Here the right index lookup is redone for each left row, with key values read
                // from that row. hasFit is captured by the anonymous method so the callback can
                // report a match.
                foreach(InMemoryRow rowL in leftRows) {
                    bool hasFit = false;
                    GetRows(keysRight, indexListRight, tableRight, descriptor, new InMemoryDataElectorContextSource(tableLeftAlias, rowL, tableLeft),
                        delegate (InMemoryRow rowR) {
                            if(AddRow(eval, resultSet, tableLeftIndex, tableRightIndex, rowL, rowR))
                                hasFit = true;
                        });
                    if(!hasFit)
                        resultSet.AddNewRow(tableLeftIndex, rowL);
                }
            }
            return resultSet;
        }
        /// <summary>
        /// Places both rows at their table positions in a new complex row and adds it only if the
        /// full criteria fits. Index lookups therefore only narrow candidates and never decide a
        /// match on their own. Returns whether the row was added.
        /// </summary>
        static bool AddRow(ExpressionEvaluator eval, InMemoryComplexSet resultSet, int tableLeftIndex, int tableRightIndex, InMemoryRow leftRow, InMemoryRow rightRow) {
            InMemoryComplexRow complexRow = new InMemoryComplexRow(resultSet);
            complexRow[tableLeftIndex] = leftRow;
            complexRow[tableRightIndex] = rightRow;
            if(!eval.Fit(complexRow))
                return false;
            resultSet.AddRow(complexRow);
            return true;
        }
        /// <summary>
        /// Returns all table rows when keys is null. Otherwise each keys.Result[i] is a set of key
        /// values looked up in the matching indexList[i]. The found rows are merged through a
        /// dictionary, so lookups giving r1, r2 and r2, r3 return r1, r2, r3 once each.
        /// </summary>
        static IEnumerable<InMemoryRow> GetRows(IndexFinderResult keys, InMemoryIndexWrapper[] indexList, InMemoryTable table) {
            if(keys == null)
                return table.Rows;
            Dictionary<InMemoryRow, bool> resultHash = new Dictionary<InMemoryRow, bool>();
            for(int i = 0; i < keys.Result.Length; i++) {
                IndexFinderItem[] ii = keys.Result[i];
                object[] oo = new object[ii.Length];
                for(int j = 0; j < ii.Length; j++) {
                    IndexFinderItem t = ii[j];
                    oo[j] = t.Value;
                }
                IEnumerable<InMemoryRow> rows = indexList[i].Find(oo, false);
                foreach(InMemoryRow row in rows) {
                    if(!resultHash.ContainsKey(row)) {
                        resultHash.Add(row, false);
                    }
                }
            }
            return resultHash.Keys;
        }

        delegate void ProcessRow(InMemoryRow row);
        /// <summary>
        /// Streams rows to process instead of returning them. Query-operand key values are resolved
        /// against source, the other table's current row, through descriptor.GetOperandValue;
        /// constant values are used as they are. There is no fallback for null keys as in the other
        /// overload.
        /// </summary>
        static void GetRows(IndexFinderResult keys, InMemoryIndexWrapper[] indexList, InMemoryTable table, QuereableEvaluatorContextDescriptor descriptor, InMemoryDataElectorContextSource source, ProcessRow process) {
            Dictionary<InMemoryRow, bool> resultHash;
            // Duplicates are tracked only when there are several key sets; with one key set, each
            // found row goes straight to process.
            if(keys.Result.Length > 1)
                resultHash = new Dictionary<InMemoryRow, bool>();
            else
                resultHash = null;
            for(int i = 0; i < keys.Result.Length; i++) {
                IndexFinderItem[] ii = keys.Result[i];
                object[] oo = new object[ii.Length];
                for(int j = 0; j < ii.Length; j++) {
                    IndexFinderItem t = ii[j];
                    if(t.ValueIsQueryOperand)
                        oo[j] = descriptor.GetOperandValue(source, (QueryOperand)t.Value);
                    else
                        oo[j] = t.Value;
                }
                IEnumerable<InMemoryRow> rows = indexList[i].Find(oo, false);
                foreach(InMemoryRow row in rows) {
                    if(resultHash == null) {
                        process(row);
                    }
                    else {
                        if(!resultHash.ContainsKey(row)) {
                            resultHash.Add(row, false);
                            process(row);
                        }
                    }
                }
            }
        }
        InMemoryComplexSet ProcessIfInnerJoin(InMemoryDataElectorContextDescriptor descriptor) {
            // If both sides depend on the other side's rows, neither can be enumerated first, so
            // this combination throws.
            if(queryOperandDetectedLeft && queryOperandDetectedRight)
                throw new InMemorySetException(Res.GetString("InMemoryFull_WrongIndexInfo"));
            ExpressionEvaluator eval = new QuereableExpressionEvaluator(descriptor, criteria, descriptor.CaseSensitive, descriptor.CustomFunctions);
            InMemoryComplexSet resultSet = new InMemoryComplexSet();
            int tableLeftIndex = resultSet.AddTable(tableLeftAlias, tableLeft);
            int tableRightIndex = resultSet.AddTable(tableRightAlias, tableRight);
            // The left keys depend on right rows, so the right candidates are walked and the left
            // rows are looked up for each one.
            if(queryOperandDetectedLeft) {
                IEnumerable<InMemoryRow> rows = GetRows(keysRight, indexListRight, tableRight);
                foreach(InMemoryRow rowR in rows) {
                    GetRows(keysLeft, indexListLeft, tableLeft, descriptor, new InMemoryDataElectorContextSource(tableRightAlias, rowR, tableRight), 
                        delegate(InMemoryRow rowL) {
                            AddRow(eval, resultSet, tableLeftIndex, tableRightIndex, rowL, rowR);
                        });
                }
            }
            else if(queryOperandDetectedRight) {
                IEnumerable<InMemoryRow> rows = GetRows(keysLeft, indexListLeft, tableLeft);
                foreach(InMemoryRow rowL in rows) {
                    GetRows(keysRight, indexListRight, tableRight, descriptor, new InMemoryDataElectorContextSource(tableLeftAlias, rowL, tableLeft),
                        delegate(InMemoryRow rowR) {
                            // The arguments are passed in swapped order, but each index travels
                            // with its row, so rowL still lands in tableLeftIndex and rowR in
                            // tableRightIndex.
                            AddRow(eval, resultSet, tableRightIndex, tableLeftIndex, rowR, rowL);
                        });
                }
            }
            else {
                // With no query operands on either side, each side is narrowed on its own and
                // every candidate pair is checked, with right rows in the outer loop.
                IEnumerable<InMemoryRow> rowsRight = GetRows(keysRight, indexListRight, tableRight);
                IEnumerable<InMemoryRow> rowsLeft = GetRows(keysLeft, indexListLeft, tableLeft);
                foreach(InMemoryRow rowR in rowsRight) {
                    foreach(InMemoryRow rowL in rowsLeft) {
                        AddRow(eval, resultSet, tableLeftIndex, tableRightIndex, rowL, rowR);
                    }
                }
            }
            return resultSet;
        }
    }
}
