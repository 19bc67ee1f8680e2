/*
 * Holds one named variable as an ordered set of entries, each a plain field, a field array, a
 * structured field or an array of structured fields, and flattens them into one list of ObField
 * objects for counting, typed lookup and DataTable export. The add methods store each entry in a
 * Hashtable by name and also append its kind and name to two parallel lists in insertion order.
 * FieldCount and ObFields walk those lists by kind and cache their results. Setting the owner
 * registers the variable with its ObVariableGroupX, and clearReferences unregisters it.
 * getDataTableFromVar reads the flattened list to build columns and at most one row.
 */
using System;
using ObRun.ObRTTypes;
using System.Collections;
using System.Runtime.Serialization;
using System.Data;

namespace ObRun.ObMain
{
    [Serializable]
    public class ObVariableX : System.Runtime.Serialization.ISerializable
    {
        public virtual String VarName
        {
            get
            {
                return m_var_name;
            }
        }

        /// <summary>
        /// True when VarName ends with OBJECTS_Input or OBJECTS_Output; it is fixed at construction
        /// by setObject_input_or_output and is not recomputed afterwards.
        /// </summary>
        public virtual bool OBJECTS_Input_Or_Output
        {
            get
            {
                return m_isobject_input_or_output;
            }
        }

        /// <summary>
        /// Counts the ObField objects the variable flattens to: one for a plain field, the length
        /// for a field array, the nested count for a structured field, and the first element's
        /// count times the length for a structured array. For example, a plain field, a
        /// three-element field array and a structured field of four fields give 1 + 3 + 4 = 8.
        /// </summary>
        public virtual int FieldCount
        {
            get
            {
                // A value above -1 is a count cached by an earlier read, so the walk runs only
                // while the initial -1 is still there and the count reflects the entries present
                // at that first read.
                if (m_fieldCount > -1)
                    return m_fieldCount;

                int count = 0;
                for (int i = 0; i < m_variable_fields_type.Count; i++)
                {
                    object fld = m_variable_fields[m_variable_fields_var[i]];
                    // The type list holds boxed sbyte values, so the unboxing cast must be to
                    // sbyte exactly; index i in the type list and index i in the name list
                    // describe the same entry.
                    switch ((sbyte)m_variable_fields_type[i])
                    {
                        case type_field:
                            count++;
                            break;
                        case type_field_array:
                            count += ((ObField[])fld).Length;
                            break;
                        case type_str_field:
                            count += ((ObStructuredFldX)fld).FieldCount;
                            break;
                        // Multiplies by the first element's count, so every element is taken to
                        // have the same field count, and the array must have at least one element.
                        case type_str_field_array:
                            ObStructuredFldX[] strFlds = (ObStructuredFldX[])fld;
                            count += strFlds[0].FieldCount * strFlds.Length;
                            break;
                    }
                }
                m_fieldCount = count;
                return count;
            }
        }

        /// <summary>
        /// Builds one flat array in entry order, expanding arrays and structured fields in place,
        /// and caches it in m_fields until clearReferences drops it.
        /// </summary>
        public virtual ObField[] ObFields
        {
            get
            {
                if (m_fields != null)
                    return m_fields;

                // Sized by FieldCount; pos is the next free slot and grows by one for each field
                // placed.
                ObField[] fields = new ObField[FieldCount];
                int pos = 0;
                for (int i = 0; i < m_variable_fields_type.Count; i++)
                {
                    object fld = m_variable_fields[m_variable_fields_var[i]];
                    switch ((sbyte)m_variable_fields_type[i])
                    {
                        case type_field:
                            fields[pos] = (ObField)fld;
                            pos++;
                            break;
                        case type_field_array:
                            ObField[] fldArray = (ObField[])fld;
                            for (int j = 0; j < fldArray.Length; j++)
                            {
                                fields[pos] = fldArray[j];
                                // Renames the element objects themselves after the entry name and
                                // their position in the flat array, not their index in the entry.
                                // After one plain field, a two-element array named Amounts yields
                                // Amounts_1 and Amounts_2, and these names become DataTable column
                                // names in getDataTableFromVar.
                                fields[pos].FriendlyName = m_variable_fields_var[i].ToString() + "_" + pos.ToString();
                                pos++;
                            }
                            break;
                        case type_str_field:
                            // getObFields fills the array from pos onward, and its return value is
                            // taken as the next free slot.
                            pos = ((ObStructuredFldX)fld).getObFields(fields, pos);
                            break;
                        case type_str_field_array:
                            ObStructuredFldX[] strFlds = (ObStructuredFldX[])fld;
                            for (int j = 0; j < strFlds.Length; j++)
                            {
                                pos = strFlds[j].getObFields(fields, pos);
                            }
                            break;
                    }
                }
                m_fields = fields;
                return fields;
            }
        }

        /// <summary>
        /// Link to the owning group; the Owner setter sets it and clearReferences clears it.
        /// </summary>
        [NonSerialized]protected internal ObVariableGroupX m_parent;
        /// <summary>
        /// Cached result of FieldCount; -1 means not yet computed.
        /// </summary>
        [NonSerialized]protected internal int m_fieldCount = -1;
        /// <summary>
        /// Cached flat array from ObFields; null means not yet built.
        /// </summary>
        [NonSerialized]protected internal ObField[] m_fields = null;

        public String m_var_name;
        private bool m_isobject_input_or_output = false;
        /// <summary>
        /// Entries by name. A Hashtable keeps no order, so the two lists below record kind and name
        /// in insertion order, and these lists are what FieldCount and ObFields walk.
        /// </summary>
        public System.Collections.Hashtable m_variable_fields;
        public System.Collections.ArrayList m_variable_fields_type;
        public System.Collections.ArrayList m_variable_fields_var;

        public const String str_OBJECTS_Input = "OBJECTS_Input";
        public const String str_OBJECTS_Output = "OBJECTS_Output";

        /// <summary>
        /// The add methods store these readonly kinds, but switch case labels need compile-time
        /// constants. Each type_ constant must therefore keep the same value as its readonly twin,
        /// or stored entries would match no case.
        /// </summary>
        public static readonly sbyte field = 0;
        public static readonly sbyte field_array = 1;
        public static readonly sbyte str_field = 2;
        public static readonly sbyte str_field_array = 3;
        public const sbyte type_field = 0;
        public const sbyte type_field_array = 1;
        public const sbyte type_str_field = 2;
        public const sbyte type_str_field_array = 3;

        /// <summary>
        /// Creates no collections, so the add methods throw on an instance made this way unless the
        /// Hashtable and both lists are assigned first.
        /// </summary>
        public ObVariableX()
        {
        }

        public ObVariableX(ObVariableGroupX owner, String name)
        {
            // Runs before the name and collections are set. The owner must not be null, because
            // the setter calls addChild on it.
            Owner = owner;

            m_var_name = name;
            setObject_input_or_output();
            initHashMaps();
        }
	
        /// <summary>
        /// Creates only the collections that are still null, so any already assigned are kept.
        /// </summary>
        private void initHashMaps()
        {
            if (m_variable_fields_type == null)
            {
                m_variable_fields_type = new ArrayList();
            }//end of m_variable_fields_type
            if (m_variable_fields_var == null)
                m_variable_fields_var = new ArrayList();
            if (m_variable_fields == null)
                m_variable_fields = new Hashtable();
        }
	
        /// <summary>
        /// Detaches from the owner and drops the flat array; the cached count in m_fieldCount is
        /// left as it is.
        /// </summary>
        public virtual void clearReferences()
        {
            if (m_parent != null)
            {
                m_parent.removeChild(this);
                m_parent = null;
            }//end of m_parent != null
            m_fields = null;
        }
	
        private void setObject_input_or_output()
        {
            // EndsWith with a string argument compares case-sensitively and culture-sensitively,
            // so a name such as OrderOBJECTS_Output sets the flag. A null name throws here.
            if (m_var_name.EndsWith(str_OBJECTS_Input) || m_var_name.EndsWith(str_OBJECTS_Output))
                m_isobject_input_or_output = true;
        }

        /// <summary>
        /// Add field that is not included in any group eg. Variable1 of type int or string
        /// </summary>
        /// <param name="fldname">The variable field name</param>
        /// <param name="fld">The actual obField</param>
        public virtual void addField(System.String fldname, ObField fld)
        {
            addFields(fldname, fld, field);
        }

        public virtual void addFieldArray(System.String fldname, ObField[] fld)
        {
            addFields(fldname, fld, field_array);
        }

        public virtual void addStructureField(System.String fldname, ObStructuredFldX fld)
        {
            addFields(fldname, fld, str_field);
        }

        public virtual void addStructureFieldArray(System.String fldname, ObStructuredFldX[] fld)
        {
            addFields(fldname, fld, str_field_array);
        }

        /// <summary>
        /// Adds to the table first: a duplicate or null name makes Hashtable.Add throw before
        /// either list is touched, so the three collections stay in step.
        /// </summary>
        private void addFields(System.String fldname, System.Object fld, sbyte type)
        {
            m_variable_fields.Add(fldname, fld);
            m_variable_fields_type.Add((sbyte) type);
            m_variable_fields_var.Add(fldname);
        }

        /// <summary>
        /// An unknown name returns null, and an entry of another kind, such as an array, makes the
        /// cast throw InvalidCastException.
        /// </summary>
        public virtual ObField getField(System.String fldname)
        {
            return (ObField) m_variable_fields[fldname];
        }

        public virtual ObField[] getFieldArray(System.String fldname)
        {
            return (ObField[]) m_variable_fields[fldname];
        }

        public virtual ObStructuredFldX getStructuredFld(System.String fldname)
        {
            return (ObStructuredFldX) m_variable_fields[fldname];
        }
        public virtual ObStructuredFldX[] getStructuredFldArray(string fldname)
        {
            return (ObStructuredFldX[])m_variable_fields[fldname];
        }
        /// <summary>
        /// Casts the stored field to the named subtype. A field of another subtype throws
        /// InvalidCastException, which the catch rethrows, and a missing name gives null. Each
        /// single-field getAs method below works the same way.
        /// </summary>
        public ObBlobFld getAsObBlobFldField(String fldname)
        {
            try
            {
                return (ObBlobFld)getField(fldname);
            }
            catch (System.Exception e)
            {
                throw e;
            }
        }

        public ObByteFld getAsObByteFldField(String fldname)
        {
            try
            {
                return (ObByteFld)getField(fldname);
            }
            catch (System.Exception e)
            {
                throw e;
            }
        }

        public ObCharFld getAsObCharFldField(String fldname)
        {
            try
            {
                return (ObCharFld)getField(fldname);
            }
            catch (System.Exception e)
            {
                throw e;
            }
        }

        public ObDateFld getAsObDateFldField(String fldname)
        {
            try
            {
                return (ObDateFld)getField(fldname);
            }
            catch (System.Exception e)
            {
                throw e;
            }
        }

        public ObDblFld getAsObDblFldField(String fldname)
        {
            try
            {
                return (ObDblFld)getField(fldname);
            }
            catch (System.Exception e)
            {
                throw e;
            }
        }

        public ObFixedDecFld getAsObFixedDecFldField(String fldname)
        {
            try
            {
                return (ObFixedDecFld)getField(fldname);
            }
            catch (System.Exception e)
            {
                throw e;
            }
        }

        public ObIntFld getAsObIntFldField(String fldname)
        {
            try
            {
                return (ObIntFld)getField(fldname);
            }
            catch (System.Exception e)
            {
                throw e;
            }
        }

        public ObLongFld getAsObLongFldField(String fldname)
        {
            try
            {
                return (ObLongFld)getField(fldname);
            }
            catch (System.Exception e)
            {
                throw e;
            }
        }

        public ObLLongFld getAsObLLongFldField(String fldname)
        {
            try
            {
                return (ObLLongFld)getField(fldname);
            }
            catch (System.Exception e)
            {
                throw e;
            }
        }

        public ObLongDblFld getAsObLongDblFldField(String fldname)
        {
            try
            {
                return (ObLongDblFld)getField(fldname);
            }
            catch (System.Exception e)
            {
                throw e;
            }
        }

        public ObSglFld getAsObSglFldField(String fldname)
        {
            try
            {
                return (ObSglFld)getField(fldname);
            }
            catch (System.Exception e)
            {
                throw e;
            }
        }

        public ObTimeFld getAsObTimeFldField(String fldname)
        {
            try
            {
                return (ObTimeFld)getField(fldname);
            }
            catch (System.Exception e)
            {
                throw e;
            }
        }

        public ObTimeStampFld getAsObTimeStampFldField(String fldname)
        {
            try
            {
                return (ObTimeStampFld)getField(fldname);
            }
            catch (System.Exception e)
            {
                throw e;
            }
        }

        public ObObjFld getAsObObjFldField(String fldname)
        {
            try
            {
                return (ObObjFld)getField(fldname);
            }
            catch (System.Exception e)
            {
                throw e;
            }
        }



        /// <summary>
        /// Array casts follow the array's runtime type, not its elements. This succeeds only when
        /// the stored array was created as ObBlobFld[] or a more derived array type; an ObField[]
        /// holding ObBlobFld elements still throws. Each array getter below works the same way.
        /// </summary>
        public ObBlobFld[] getAsObBlobFldFieldArray(String fldname)
        {
            try
            {
                return (ObBlobFld[])getFieldArray(fldname);
            }
            catch (System.Exception e)
            {
                throw e;
            }
        }

        public ObByteFld[] getAsObByteFldFieldArray(String fldname)
        {
            try
            {
                return (ObByteFld[])getFieldArray(fldname);
            }
            catch (System.Exception e)
            {
                throw e;
            }
        }

        public ObCharFld[] getAsObCharFldFieldArray(String fldname)
        {
            try
            {
                return (ObCharFld[])getFieldArray(fldname);
            }
            catch (System.Exception e)
            {
                throw e;
            }
        }

        public ObDateFld[] getAsObDateFldFieldArray(String fldname)
        {
            try
            {
                return (ObDateFld[])getFieldArray(fldname);
            }
            catch (System.Exception e)
            {
                throw e;
            }
        }

        public ObDblFld[] getAsObDblFldFieldArray(String fldname)
        {
            try
            {
                return (ObDblFld[])getFieldArray(fldname);
            }
            catch (System.Exception e)
            {
                throw e;
            }
        }

        public ObFixedDecFld[] getAsObFixedDecFldFieldArray(String fldname)
        {
            try
            {
                return (ObFixedDecFld[])getFieldArray(fldname);
            }
            catch (System.Exception e)
            {
                throw e;
            }
        }

        public ObIntFld[] getAsObIntFldFieldArray(String fldname)
        {
            try
            {
                return (ObIntFld[])getFieldArray(fldname);
            }
            catch (System.Exception e)
            {
                throw e;
            }
        }

        public ObLLongFld[] getAsObLLongFldFieldArray(String fldname)
        {
            try
            {
                return (ObLLongFld[])getFieldArray(fldname);
            }
            catch (System.Exception e)
            {
                throw e;
            }
        }

        public ObLongDblFld[] getAsObLongDblFldFieldArray(String fldname)
        {
            try
            {
                return (ObLongDblFld[])getFieldArray(fldname);
            }
            catch (System.Exception e)
            {
                throw e;
            }
        }

        public ObLongFld[] getAsObLongFldFieldArray(String fldname)
        {
            try
            {
                return (ObLongFld[])getFieldArray(fldname);
            }
            catch (System.Exception e)
            {
                throw e;
            }
        }

        public ObSglFld[] getAsObSglFldFieldArray(String fldname)
        {
            try
            {
                return (ObSglFld[])getFieldArray(fldname);
            }
            catch (System.Exception e)
            {
                throw e;
            }
        }

        public ObTimeFld[] getAsObTimeFldFieldArray(String fldname)
        {
            try
            {
                return (ObTimeFld[])getFieldArray(fldname);
            }
            catch (System.Exception e)
            {
                throw e;
            }
        }

        public ObTimeStampFld[] getAsObTimeStampFldFieldArray(String fldname)
        {
            try
            {
                return (ObTimeStampFld[])getFieldArray(fldname);
            }
            catch (System.Exception e)
            {
                throw e;
            }
        }

        public ObObjFld[] getAsObObjFldFieldArray(String fldname)
        {
            try
            {
                return (ObObjFld[])getFieldArray(fldname);
            }
            catch (System.Exception e)
            {
                throw e;
            }
        }
	
        /// <summary>
        /// Serialization and the protected constructor both hand the whole object to
        /// ObSupportClass, so which fields are kept depends on its DefaultWriteObject and
        /// DefaultReadObject.
        /// </summary>
        public virtual void  GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            ObRun.ObUtils.ObSupportClass.DefaultWriteObject(info, context, this);
        }

        protected ObVariableX(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            ObRun.ObUtils.ObSupportClass.DefaultReadObject(info, context, this);
        }

        /// <summary>
        /// Setting stores the group and registers this variable with it through addChild; a null
        /// value throws there.
        /// </summary>
        public virtual ObVariableGroupX Owner
        {
            set
            {
                m_parent = value;
                m_parent.addChild(this);
            }

            get
            {
                return m_parent;
            }

        }

        /*
        function for getting the DataTable from variable
        columns are created using variable field friendly names as columnames;
        */
        public void getDataTableFromVar(System.Data.DataTable dt, bool read_only, bool addcolumn, bool dual_only_for_input)
        {

            // With addcolumn true, builds one column per flat field, named by FriendlyName and
            // typed by DataType. The table must not already hold those names, since adding a
            // duplicate column name throws.
            if (addcolumn)
            {
                for (var i = 0; i < this.ObFields.Length; i++)
                {
                    DataColumn column;
                    column = new DataColumn();
                    column.DataType = this.ObFields[i].DataType;
                    column.ColumnName = this.ObFields[i].FriendlyName;
                    column.AutoIncrement = false;
                    column.Caption = this.ObFields[i].ImplName;
                    column.ReadOnly = read_only;
                    column.Unique = false;
                    // Only fields whose FldGroup is 2 get a MaxLength, taken from DesignLength.
                    if (this.ObFields[i].FldGroup == 2)
                    {
                        column.MaxLength = this.ObFields[i].DesignLength;
                    }
                    column.DefaultValue = this.ObFields[i].getSpecialVal(4);
                    //Add the Column to the DataTable Columns ...
                    if ((dual_only_for_input == false) || (dual_only_for_input && this.ObFields[i].isDual()))
                    {
                        // The data loop below uses the same isDual filter, so when
                        // dual_only_for_input is true only dual fields get both a column and a
                        // value.
                        dt.Columns.Add(column);
                    }
                }
            }
            // Fills at most one row, writing each value by column name. The table must already
            // hold a column for every field that passes the filter, whether added above or by an
            // earlier call.
            DataRow r = dt.NewRow();
            Int32 row_created = 0;
            //add data
            for (var i = 0; i < this.ObFields.Length; i++)
            {
                if ((dual_only_for_input == false) || (dual_only_for_input && this.ObFields[i].isDual()))
                {
                    r[this.ObFields[i].FriendlyName] = this.ObFields[i].Data;
                    row_created = 1;
                }
            }
            // The row is added only when at least one field passed the filter; with
            // dual_only_for_input true and no dual fields, the table gets no row.
            if (row_created==1)
                dt.Rows.Add(r);
        }
    }
}
