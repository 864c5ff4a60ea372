using System.Diagnostics.CodeAnalysis;

[assembly: SuppressMessage("Microsoft.Naming", "CA1707:IdentifiersShouldNotContainUnderscores", Scope = "namespace", Target = "DevExpress.Xpo.DB")]

[assembly: SuppressMessage("Microsoft.Design", "CA1009:DeclareEventHandlersCorrectly", Scope = "member", Target = "DevExpress.Xpo.XPBaseObject.#add_Changed(DevExpress.Xpo.XPPropertyChangedEventHandler)", Justification = "It's OK")]
[assembly: SuppressMessage("Microsoft.Design", "CA1009:DeclareEventHandlersCorrectly", Scope = "member", Target = "DevExpress.Xpo.XPBaseObject.#remove_Changed(DevExpress.Xpo.XPPropertyChangedEventHandler)", Justification = "It's OK")]
[assembly: SuppressMessage("Microsoft.Design", "CA1009:DeclareEventHandlersCorrectly", Scope = "member", Target = "DevExpress.Xpo.XPBaseObject.#add_PropertyChanged(DevExpress.Xpo.XPPropertyChangedEventHandler)", Justification = "It's OK")]
[assembly: SuppressMessage("Microsoft.Design", "CA1009:DeclareEventHandlersCorrectly", Scope = "member", Target = "DevExpress.Xpo.XPBaseObject.#remove_PropertyChanged(DevExpress.Xpo.XPPropertyChangedEventHandler)", Justification = "It's OK")]
[assembly: SuppressMessage("Microsoft.Design", "CA1009:DeclareEventHandlersCorrectly", Scope = "member", Target = "DevExpress.Xpo.XPBaseObject.#OnChanged(System.String)", Justification = "It's OK")]
[assembly: SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", Scope = "member", Target = "DevExpress.Xpo.XPObjectType.#obj", Justification = "It's OK")]

[assembly: SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes", Scope = "type", Target = "DevExpress.Xpo.UnitOfWork", Justification = "Consider to use type cast")]

[assembly: SuppressMessage("Microsoft.Performance", "CA1804:RemoveUnusedLocals", MessageId = "session", Scope = "member", Target = "DevExpress.Xpo.PersistentBase.#Event_SessionDisconnected(DevExpress.Xpo.T)", Justification = "Used explicitly.")]

[assembly: SuppressMessage("Microsoft.Performance", "CA1810:InitializeReferenceTypeStaticFieldsInline", Scope = "member", Target = "Xpo.Session.#.cctor()", Justification = "Volatile static field performance issue")]

[assembly: SuppressMessage("Microsoft.Security", "CA2122:DoNotIndirectlyExposeMethodsWithLinkDemands", Scope = "member", Target = "DevExpress.Xpo.XPMemberBase.#remove_PropertyChanged(System.EventHandler`1<DevExpress.Xpo.MemberChangedEventArgs>)", Justification = "Very important, we think it's OK")]

[assembly: SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId = "DevExpress.Xpo.DB.MemberAliasCollection.#.ctor(System.Collections.Generic.ICollection`1<DevExpress.Xpo.DB.SelectStatementResultPart>)", Scope = "member", Target = "DevExpress.Xpo.DB.MemberAliasCollection.#.ctor(System.Collections.IList)", Justification = "Very important.")]

[assembly: SuppressMessage("Microsoft.Design", "CA1005:AvoidExcessiveParametersOnGenericTypes", Scope = "type", Target = "DevExpress.Xpo.Helpers.AssociationList`3", Justification = "Good style!")]
