/*
 * Copies values by reflection between the public fields of an input or output class and DataSet
 * tables. Table names are built from the class name and member names, and column names are matched
 * to field names. ToDataSet writes into rows that must already exist. FromDataSet turns multi-row
 * or array tables into new arrays and copies single rows into the existing member object. A few
 * column names map to differently named fields.
 */
using System;
using System.Data;
using System.Reflection;
using System.Runtime.Serialization;

namespace ObRun.ObServiceSupport
{
    [DataContract]
    public class ObPlexVariableGroup
    {
        /// <summary>
        /// Writes each public field into the table In{proc}_{field}, where proc is the class name
        /// before its last _Input: class GetOrder_Input with field Header targets
        /// InGetOrder_Header. A class name without _Input makes Remove(-1) throw. Missing tables or
        /// columns are skipped.
        /// </summary>
        public void ToDataSet(ref DataSet InputDataSet)
        {
            string classname = this.GetType().Name;
            string proc = classname.Remove(classname.LastIndexOf("_Input"));

            FieldInfo[] fields = this.GetType().GetFields();
            foreach (FieldInfo field in fields)
            {
                string tableName = string.Format("In{0}_{1}", proc, field.Name);

                // Element i fills row i, so when the table and a matching column exist, the table
                // must already hold at least as many rows as the array. A null array throws in the
                // foreach.
                if (field.FieldType.IsArray) // array is a grid
                {
                    Array a = (Array)field.GetValue(this);
                    int arrayIndex = 0;
                    foreach (var ob in a)
                    {
                        FieldInfo[] obj_fields = ob.GetType().GetFields();
                        foreach (FieldInfo ob_field in obj_fields)
                        {
                            object val = ob_field.GetValue(ob);
                            string col_name = ob_field.Name;
                            if (InputDataSet.Tables[tableName] != null && InputDataSet.Tables[tableName].Columns[col_name] != null)
                                InputDataSet.Tables[tableName].Rows[arrayIndex][col_name] = val;
                        }
                        arrayIndex++;
                    }
                }
                else
                {
                    // Non-array members go to row 0, which must exist when a column matches; a
                    // null member object makes reading its fields throw.
                    object classObject = field.GetValue(this);
                    FieldInfo[] classObjectFields = field.FieldType.GetFields();
                    foreach (FieldInfo cof in classObjectFields)
                    {
                        object val = cof.GetValue(classObject);
                        string col_name = cof.Name;
                        // Position and RowsFetched are written under other column names, and
                        // FromDataSet maps those names back.
                        if (col_name.CompareTo("Position") == 0)
                        {
                            col_name = "S5trh2n"; //HACK
                        }
                        else if (col_name.CompareTo("RowsFetched") == 0)
                        {
                            col_name = "S5trh30"; //HACK
                        }

                        if (InputDataSet.Tables[tableName] != null && InputDataSet.Tables[tableName].Columns[col_name] != null)
                            InputDataSet.Tables[tableName].Rows[0][col_name] = val;
                    }
                }
            }
        }

        /// <summary>
        /// Reads the tables back into this object; proc is the class name before its last _Output,
        /// and a class name without _Output throws.
        /// </summary>
        public void FromDataSet(DataSet OutputDataSet)
        {
            string classname = this.GetType().Name;
            string proc = classname.Remove(classname.LastIndexOf("_Output"));

            foreach (DataTable dt in OutputDataSet.Tables)
            {
                string tableName = dt.TableName;

                string fullPrefix = "";
                if (dt.TableName.StartsWith("Out"))
                {
                    fullPrefix = string.Format("Out{0}_", proc);
                }
                else if (dt.TableName.StartsWith("In"))
                {
                    fullPrefix = string.Format("In{0}_", proc);
                }

                // Strips as many characters as the prefix has without checking that the rest
                // matches, so OutGetOrder_Lines becomes Lines. Names that start with neither In
                // nor Out are used whole.
                if (fullPrefix.Length > 0)
                {
                    tableName = dt.TableName.Remove(0, fullPrefix.Length);
                }
                
                // Tables with more than one row, or tables for an array member, are read as
                // arrays. An unknown table name with more than one row throws here.
                FieldInfo fieldToHandle = this.GetType().GetField(tableName);
                if (dt.Rows.Count > 1 || (fieldToHandle != null && fieldToHandle.FieldType.IsArray)) // array
                {
                    // Builds a fresh array with one new element per row and replaces the member
                    // with it. The element type needs a public parameterless constructor for
                    // Activator.CreateInstance.
                    Type fieldType = fieldToHandle.FieldType.GetElementType();
                    Array a = Array.CreateInstance(fieldType, dt.Rows.Count);
                    int arrayIndex = 0;
                    foreach (DataRow dr in dt.Rows)
                    {
                        //create a FormRow and populate it. Add it to the array here
                        object fr = Activator.CreateInstance(fieldType);

                        foreach (DataColumn dc in dt.Columns)
                        {
                            FieldInfo frField = fr.GetType().GetField(dc.ColumnName);
                            // Every column must match a field on the row type, or this throws.
                            // DBNull values are set as null, which gives value-type fields their default.
                            frField.SetValue(fr, dr[dc.ColumnName] == DBNull.Value ? null : dr[dc.ColumnName]);
                        }

                        a.SetValue(fr, arrayIndex);
                        arrayIndex++;
                    }
                    fieldToHandle.SetValue(this, a);
                }
                else //single, must be class object, simple or complex
                {
                    // A table that matches no field is ignored. A zero-row table for a non-array
                    // member throws at Rows[0] once a column matches a field.
                    if (fieldToHandle != null)
                    {
                        object fieldToHandle_as_object = fieldToHandle.GetValue(this);

                        foreach (DataColumn dc in dt.Columns)
                        {
                            string column_to_handle = dc.ColumnName;
                            // Maps column names back to field names, reversing ToDataSet's renames
                            // and also covering Returned and FunctionCall; columns with no
                            // matching field are skipped.
                            if (column_to_handle.CompareTo("S5trh2n") == 0)
                            {
                                column_to_handle = "Position"; // HACK
                            }
                            else if (column_to_handle.CompareTo("S5trh30") == 0)
                            {
                                column_to_handle = "RowsFetched"; //HACK
                            }
                            else if (column_to_handle.CompareTo("Returned") == 0)
                            {
                                column_to_handle = "ReturnedStatus"; // HACK
                            }
                            else if (column_to_handle.CompareTo("FunctionCall") == 0)
                            {
                                column_to_handle = "CallStatus"; // HACK
                            }
                            FieldInfo fieldcol = fieldToHandle.FieldType.GetField(column_to_handle);
                            
                            if (fieldcol != null)
                            {
                                // When the member is a value type, SetValue changes the boxed copy
                                // returned by GetValue; when the member object is null, it throws.
                                fieldcol.SetValue(fieldToHandle_as_object, dt.Rows[0][dc.ColumnName] == DBNull.Value ? null : dt.Rows[0][dc.ColumnName]);
                            }
                        }
                        // Writing the object back is what stores the changes for a value-type
                        // member; for a class member it reassigns the same reference.
                        fieldToHandle.SetValue(this, fieldToHandle_as_object);
                    }
                }
            }
        }
    }
}
