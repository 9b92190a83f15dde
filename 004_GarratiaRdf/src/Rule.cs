namespace Garratia.Rdf
{
	/// <summary>
	/// Rule
	/// </summary>
	public class Rule : IRdfSerializable
	{
		#region Private Members

		private Functor m_Head = null;
		private System.Collections.Generic.List<Functor> m_Body = new System.Collections.Generic.List<Functor>();

		#endregion


		#region Constructors

		/// <summary>
		/// Rule constructor; Used by parser
		/// </summary>
		/// <param name="head">The initial functor of a rule</param>
		public Rule(Functor head)
		{
			this.m_Head = head;
		}

		/// <summary>
		/// Rule de serialization constructor
		/// </summary>
		public Rule(RdfSerializer serializer)
		{
			this.m_Head = serializer.GetRelation<Functor>((RdfUri)"head");
            this.m_Body = serializer.GetListRelation<Functor>((RdfUri)"body");
		}

		public void GetData(RdfSerializer serializer)
		{
			serializer.AddRelation((RdfUri)"head", (IRdfSerializable)this.m_Head);
            serializer.AddRelation<Functor>((RdfUri)"body", this.m_Body);
  		}

		#endregion


		/// <summary>
		/// Copies the rule
		/// </summary>
		/// <returns>A copy of this rule</returns>
		public Rule Clone() {
			Rule r = new Rule(this.m_Head.Clone());
			for (int i = 0; i < this.m_Body.Count; i++)
				r.m_Body.Add(this.m_Body[i].Clone());

			return r;
		}


		internal int BindParameters(QueryParameters parameters)
		{
			int bound = 0;
			bound += this.m_Head.BindParameters(parameters);
			for (int i = 0; i < this.m_Body.Count; i++)
				bound += this.m_Body[i].BindParameters(parameters);
			return bound;
		}


		/// <summary>
		/// Returns the string representatin of the rule
		/// </summary>
		/// <returns>the string representatin of the rule</returns>
		public override string ToString() {
			string ret = this.m_Head.ToString();
			for (int i = 0; i < this.m_Body.Count; i++)
				ret += " " + this.m_Body[i].ToString();
			return ret;
		}


		/// <summary>
		/// Get the head functor
		/// </summary>
		public Functor Head {
			get {return this.m_Head;}
		}

		/// <summary>
		/// Gets the list of the functors representing the body of the rule
		/// </summary>
		public System.Collections.Generic.List<Functor> Body {
			get { return this.m_Body; }
		}

		public void AddFunctor(Functor functor) {
			this.m_Body.Add(functor);
		}

	}
}
