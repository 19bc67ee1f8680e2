/*
 * Stores the named members of a structure: single fields, field arrays, nested structures and
 * arrays of nested structures. Each add puts the value in a hashtable keyed by name and appends
 * the name and a type code to two parallel lists, so the order of adding is kept. getObFields
 * walks those lists in that order and flattens every leaf field into a caller-supplied array,
 * recursing into nested structures. FieldCount computes the same total, so callers such as
 * setEmpty and clearReferences size the array with it before filling it. The typed getAs accessors
 * only cast the result of a hashtable lookup.
 */
namespace ObRun.ObRTTypes
{
	using System;
	using System.Runtime.Serialization;
	using System.Collections;
	using ObRun.ObUtils;
	
	[System.Serializable]
	public class ObStructuredFldX : System.Runtime.Serialization.ISerializable
	{
		/// <summary>
		/// Type codes stored in m_structured_fields_type; getObFields and FieldCount switch on the
		/// literals 0 to 3, so these values must stay equal to those case labels.
		/// </summary>
		public const sbyte type_field = 0;
		public const sbyte type_field_array = 1;
		public const sbyte type_str_field = 2;
		public const sbyte type_str_field_array = 3;
		
		/// <summary>
		/// Same values as the constants above; these are the codes the add methods actually record.
		/// </summary>
		public static readonly sbyte field = (sbyte) 0;
		public static readonly sbyte field_array = (sbyte) 1;
		public static readonly sbyte str_field = (sbyte) 2;
		public static readonly sbyte str_field_array = (sbyte) 3;
		
		/// <summary>
		/// Maps member name to its value (ObField, ObField[], ObStructuredFldX or
		/// ObStructuredFldX[]); a name that was never added looks up as null.
		/// </summary>
		public System.Collections.Hashtable m_structured_fields;
		
		/// <summary>
		/// Parallel lists: entry i of each describes the i-th member added, and that index order is
		/// the order in which getObFields flattens the members.
		/// </summary>
		public System.Collections.ArrayList m_structured_fields_type;
		public System.Collections.ArrayList m_structured_fields_name;
		
		public ObStructuredFldX()
		{
			initHashMaps();
		}
		
		
		/// <summary>
		/// Creates only the collections that are still null, so existing contents are never
		/// replaced.
		/// </summary>
		private void initHashMaps()
		{
			if (m_structured_fields_type == null)
			{
				
				m_structured_fields_type = new System.Collections.ArrayList();
			}
			
			if (m_structured_fields_name == null)
			{
				m_structured_fields_name = new System.Collections.ArrayList();
			}
			
			if (m_structured_fields == null)
				m_structured_fields = new System.Collections.Hashtable();
		}
		
		
		public virtual void  addField(System.String fldname, ObField fld)
		{
			
			addFields(fldname, fld, field);
		}
		
		public virtual void  addFieldArray(System.String fldname, ObField[] fld)
		{
			
			addFields(fldname, fld, field_array);
		}
		
		public virtual void  addStructureField(System.String fldname, ObStructuredFldX fld)
		{
			
			addFields(fldname, fld, str_field);
		}
		
		public virtual void  addStructureFieldArray(System.String fldname, ObStructuredFldX[] fld)
		{
			
			addFields(fldname, fld, str_field_array);
		}
		
		private void  addFields(System.String fldname, System.Object fld, sbyte type)
		{
			
			// Hashtable.Add throws ArgumentException on a duplicate name, and because it runs
			// first the two lists are then left untouched and stay in step with the table.
			m_structured_fields.Add((object)fldname, fld);
            m_structured_fields_type.Add((System.Object)type);
			m_structured_fields_name.Add((System.Object) fldname);
		}
		
		public virtual ObField getField(System.String fldname)
		{
			// Returns null for an unknown name and throws InvalidCastException if the name holds
			// an array or a structure.
			return (ObField) m_structured_fields[fldname];
		}
		
		public virtual ObField[] getFieldArray(System.String fldname)
		{
			return (ObField[]) m_structured_fields[fldname];
		}
		
		public virtual ObStructuredFldX getStructuredFld(System.String fldname)
		{
			return (ObStructuredFldX) m_structured_fields[fldname];
		}
		
		public virtual ObStructuredFldX[] getStructuredFldArray(System.String fldname)
		{
			return (ObStructuredFldX[]) m_structured_fields[fldname];
		}
		
		public ObBlobFld getAsObBlobFldField(System.String fldname)
		{
			// Casts the stored member; an unknown name gives null, and a member of another field
			// type raises InvalidCastException to the caller.
			try
			{
				return (ObBlobFld) getField(fldname);
			}
			catch (System.Exception e)
			{
				throw e;
			}
		}
		
		public ObByteFld getAsObByteFldField(System.String fldname)
		{
			try
			{
				return (ObByteFld) getField(fldname);
			}
			catch (System.Exception e)
			{
				throw e;
			}
		}
		
		public ObCharFld getAsObCharFldField(System.String fldname)
		{
			try
			{
				return (ObCharFld) getField(fldname);
			}
			catch (System.Exception e)
			{
				throw e;
			}
		}
		
		public ObDateFld getAsObDateFldField(System.String fldname)
		{
			try
			{
				return (ObDateFld) getField(fldname);
			}
			catch (System.Exception e)
			{
				throw e;
			}
		}
		
		public ObDblFld getAsObDblFldField(System.String fldname)
		{
			try
			{
				return (ObDblFld) getField(fldname);
			}
			catch (System.Exception e)
			{
				throw e;
			}
		}
		
		public ObFixedDecFld getAsObFixedDecFldField(System.String fldname)
		{
			try
			{
				return (ObFixedDecFld) getField(fldname);
			}
			catch (System.Exception e)
			{
				throw e;
			}
		}
		
		public ObIntFld getAsObIntFldField(System.String fldname)
		{
			try
			{
				return (ObIntFld) getField(fldname);
			}
			catch (System.Exception e)
			{
				throw e;
			}
		}
		
		public ObLongFld getAsObLongFldFldField(System.String fldname)
		{
			try
			{
				return (ObLongFld) getField(fldname);
			}
			catch (System.Exception e)
			{
				throw e;
			}
		}
		
		public ObLLongFld getAsObLLongFldField(System.String fldname)
		{
			try
			{
				return (ObLLongFld) getField(fldname);
			}
			catch (System.Exception e)
			{
				throw e;
			}
		}
		
		public ObLongDblFld getAsObLongDblFldField(System.String fldname)
		{
			try
			{
				return (ObLongDblFld) getField(fldname);
			}
			catch (System.Exception e)
			{
				throw e;
			}
		}
		
		public ObLongFld getAsObLongFldField(System.String fldname)
		{
			try
			{
				return (ObLongFld) getField(fldname);
			}
			catch (System.Exception e)
			{
				throw e;
			}
		}
		
		public ObSglFld getAsObSglFldField(System.String fldname)
		{
			try
			{
				return (ObSglFld) getField(fldname);
			}
			catch (System.Exception e)
			{
				throw e;
			}
		}
		
		public ObTimeFld getAsObTimeFldField(System.String fldname)
		{
			try
			{
				return (ObTimeFld) getField(fldname);
			}
			catch (System.Exception e)
			{
				throw e;
			}
		}
		
		public ObTimeStampFld getAsObTimeStampFldField(System.String fldname)
		{
			try
			{
				return (ObTimeStampFld) getField(fldname);
			}
			catch (System.Exception e)
			{
				throw e;
			}
		}
		
		public ObObjFld getAsObObjFldField(System.String fldname)
		{
			try
			{
				return (ObObjFld) getField(fldname);
			}
			catch (System.Exception e)
			{
				throw e;
			}
		}

		/// <summary>
		/// The array cast succeeds only when the stored array was created with this element type or
		/// a derived one; an array created as ObField[] fails the cast even if every element is an
		/// ObBlobFld.
		/// </summary>
		public ObBlobFld[] getAsObBlobFldFieldArray(System.String fldname)
		{
			try
			{
				return (ObBlobFld[]) getFieldArray(fldname);
			}
			catch (System.Exception e)
			{
				throw e;
			}
		}
		
		public ObByteFld[] getAsObByteFldFieldArray(System.String fldname)
		{
			try
			{
				return (ObByteFld[]) getFieldArray(fldname);
			}
			catch (System.Exception e)
			{
				throw e;
			}
		}
		
		public ObCharFld[] getAsObCharFldFieldArray(System.String fldname)
		{
			try
			{
				return (ObCharFld[]) getFieldArray(fldname);
			}
			catch (System.Exception e)
			{
				throw e;
			}
		}
		
		public ObDateFld[] getAsObDateFldFieldArray(System.String fldname)
		{
			try
			{
				return (ObDateFld[]) getFieldArray(fldname);
			}
			catch (System.Exception e)
			{
				throw e;
			}
		}
		
		public ObDblFld[] getAsObDblFldFieldArray(System.String fldname)
		{
			try
			{
				return (ObDblFld[]) getFieldArray(fldname);
			}
			catch (System.Exception e)
			{
				throw e;
			}
		}
		
		public ObFixedDecFld[] getAsObFixedDecFldFieldArray(System.String fldname)
		{
			try
			{
				return (ObFixedDecFld[]) getFieldArray(fldname);
			}
			catch (System.Exception e)
			{
				throw e;
			}
		}
		
		public ObIntFld[] getAsObIntFldFieldArray(System.String fldname)
		{
			try
			{
				return (ObIntFld[]) getFieldArray(fldname);
			}
			catch (System.Exception e)
			{
				throw e;
			}
		}
		
		public ObLLongFld[] getAsObLLongFldFieldArray(System.String fldname)
		{
			try
			{
				return (ObLLongFld[]) getFieldArray(fldname);
			}
			catch (System.Exception e)
			{
				throw e;
			}
		}
		
		public ObLongDblFld[] getAsObLongDblFldFieldArray(System.String fldname)
		{
			try
			{
				return (ObLongDblFld[]) getFieldArray(fldname);
			}
			catch (System.Exception e)
			{
				throw e;
			}
		}
		
		public ObLongFld[] getAsObLongFldFieldArray(System.String fldname)
		{
			try
			{
				return (ObLongFld[]) getFieldArray(fldname);
			}
			catch (System.Exception e)
			{
				throw e;
			}
		}
		
		public ObSglFld[] getAsObSglFldFieldArray(System.String fldname)
		{
			try
			{
				return (ObSglFld[]) getFieldArray(fldname);
			}
			catch (System.Exception e)
			{
				throw e;
			}
		}
		
		public ObTimeFld[] getAsObTimeFldFieldArray(System.String fldname)
		{
			try
			{
				return (ObTimeFld[]) getFieldArray(fldname);
			}
			catch (System.Exception e)
			{
				throw e;
			}
		}
		
		public ObTimeStampFld[] getAsObTimeStampFldFieldArray(System.String fldname)
		{
			try
			{
				return (ObTimeStampFld[]) getFieldArray(fldname);
			}
			catch (System.Exception e)
			{
				throw e;
			}
		}
		
		public ObObjFld[] getAsObObjFldFieldArray(System.String fldname)
		{
			try
			{
				return (ObObjFld[]) getFieldArray(fldname);
			}
			catch (System.Exception e)
			{
				throw e;
			}
		}
		
		/* The ordering in the array corresponds to the struct's elements */
		public virtual int getObFields(ObField[] fldArray, int fldCount)
		{
			// fldCount is the next free slot in fldArray and the returned value is the slot after
			// the last one written. Example: a field, then a 3-field array, then a nested
			// structure of 2 fields, starting at 0, fill slots 0, 1-3 and 4-5 and return 6.
			// fldArray must have room for FieldCount more entries, or an IndexOutOfRangeException
			// is thrown.
			for (int i = 0; i < m_structured_fields_type.Count; i++)
			{
				switch ((sbyte) m_structured_fields_type[i])
				{
					
					// The key is passed as a string here and as an object in the other cases; both
					// find the same entry because Hashtable compares string keys by value.
					case 0:  fldArray[fldCount] = (ObField) m_structured_fields[m_structured_fields_name[i] as string]; fldCount++; break;
					
					
					case 1:  ObField[] fldArrayType1 = (ObField[]) m_structured_fields[m_structured_fields_name[i]];
							 for (int j = 0; j < fldArrayType1.Length; j++)
							 {
								 fldArray[fldCount] = fldArrayType1[j]; fldCount++;
							 }
							 break;
					
					case 2:  ObStructuredFldX nestedStr = (ObStructuredFldX) m_structured_fields[m_structured_fields_name[i]];
							 // Passing the running count lets the nested structure write its
							 // leaves straight after the ones already placed, keeping the
							 // flattened order contiguous.
							 fldCount = nestedStr.getObFields(fldArray, fldCount);
							 break;
					
					case 3:  ObStructuredFldX[] nestedStrArray = (ObStructuredFldX[]) m_structured_fields[m_structured_fields_name[i]] ;

							 for (int j = 0; j < nestedStrArray.Length; j++)
							{
								// Each element of a structure array is flattened in turn, so all
								// leaves of element 0 come before those of element 1.
								fldCount = nestedStrArray[j].getObFields(fldArray, fldCount);
							}
				            break;
				
				}
			}
			
			
			return fldCount;
		}
		
		public virtual int FieldCount
		{
			get
			{
				int count = 0;
				// Must count exactly the slots getObFields fills, since callers size the
				// flattening array from this value.
				for (int i = 0; i < m_structured_fields_type.Count; i++)
				{
					switch ((sbyte) m_structured_fields_type[i])
					{
						
						
						case 0:  ObField field = (ObField) m_structured_fields[m_structured_fields_name[i] as string]; count++; break;
						
						
						case 1:  ObField[] fieldArray = (ObField[]) m_structured_fields[m_structured_fields_name[i] as string]; count += fieldArray.Length; break;
						
						
						case 2:  ObStructuredFldX nestedStr = (ObStructuredFldX) m_structured_fields[m_structured_fields_name[i] as string]; count += nestedStr.FieldCount; break;
						
						
						// Multiplies the count of element 0 by the array length, so it assumes
						// every element has the same shape; an empty structure array throws
						// IndexOutOfRangeException here.
						case 3:  ObStructuredFldX[] nestedStrArray = (ObStructuredFldX[]) m_structured_fields[m_structured_fields_name[i] as string]; count += (nestedStrArray[0].FieldCount * nestedStrArray.Length); break;
						
					}
				}
				return count;
			}
			
		}
		
		public virtual void  setEmpty()
		{
			// Builds an array of exactly the flattened size, fills it through getObFields, then
			// blanks each leaf field; a null leaf would throw NullReferenceException.
			int fldCount = FieldCount;
			ObField[] fldArray = new ObField[fldCount];
			
			// fill it up morph style...
			getObFields(fldArray, 0);
			for (int i = 0; i < fldArray.Length; i++)
				fldArray[i].setEmpty();
		}
		
		public virtual void  GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// Serialization writes the object through the shared ObSupportClass helper rather than
			// listing fields here.
			ObRun.ObUtils.ObSupportClass.DefaultWriteObject(info, context, this);
		}
		
		// Deserialization constructor.
		protected ObStructuredFldX(SerializationInfo info, StreamingContext context)
		{
			// initHashMaps is not called, so the three collections hold whatever DefaultReadObject
			// restores.
			ObRun.ObUtils.ObSupportClass.DefaultReadObject(info, context, this);
			return ;
		}
		
		/// <summary>
		/// Set the collections to null, so they can be GC'ed
		/// </summary>
		public virtual void  clearReferences()
		{
			// Flattens the leaves into a local array sized by FieldCount, which needs the
			// collections still present, so this must run before they are set to null below.
			int fldCount = FieldCount;
			ObField[] fldArray = new ObField[fldCount];
			
			// fill it up morph style...
			getObFields(fldArray, 0);
			
			for (int i = 0; i < fldArray.Length; i++)
				fldArray[i] = null;
			
			// After this method the collections are null, so any later add, lookup, FieldCount,
			// getObFields or second clearReferences call throws NullReferenceException.
			if (m_structured_fields_type != null)
			{
				m_structured_fields_type.Clear();
				m_structured_fields_type = null;
			}
			
			if (m_structured_fields_name != null)
			{
				m_structured_fields_name.Clear();
				m_structured_fields_name = null;
			}
			
			if (m_structured_fields != null)
			{
				m_structured_fields.Clear();
				m_structured_fields = null;
			}
		}
	}
}
