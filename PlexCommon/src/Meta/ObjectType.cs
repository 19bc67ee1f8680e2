using System;
using System.Collections.Generic;

namespace Plex.Common.Meta
{
	/// <summary>
	/// Kinds of model object; CalroRia is built with one, and Interface.ScopingComponent checks
	/// for Component.
	/// </summary>
	public enum ObjectType
	{
		Any,
		Attribute,
		Comment,
		Component,
		Diagram,
		Entity,
		Field,
		Function,
		Interface,
		Label,
		List,
		Message,
		Name,
		Number,
		Package,
		Panel,
		Qualifier,
		Report,
		Set,
		SourceCode,
		State,
		SubjectArea,
		System,
		Table,
		Topic,
		Triple,
		Value,
		Variable,
		View,
        HTML,
        WML,
        XML,
		ZEncrypted,
        Page,
		CodeLibrary
	}
}
