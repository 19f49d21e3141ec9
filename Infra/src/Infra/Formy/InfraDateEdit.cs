using System;

namespace Infra.Formy
{
    /// <summary>Pole daty z nazwą pola i znacznikiem wymagalności; Value jako DateTime.</summary>
    public class InfraDateEdit : C1.Win.C1Input.C1DateEdit
    {
        public string _NazwaPola { get; set; } = "";

        public bool _Wymagane { get; set; }

        public new DateTime Value
        {
            get { return (DateTime)((C1.Win.C1Input.C1DateEdit)this).Value; }
            set { ((C1.Win.C1Input.C1DateEdit)this).Value = value; }
        }
    }
}
