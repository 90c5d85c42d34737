using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using PelroVo;

/// <summary>
/// Dev harness: pressing A fills a sample class from a string dictionary through
/// BalanceHelper.Parse, then logs the object and the per-field statuses.
/// </summary>
public class BalanceDevTest : MonoBehaviour
{
    public class ExampleBalanceClass
    {
        /// <summary>
        /// Only Field1 has extra options, Option.Delta with 50; the other fields use the bare
        /// attribute.
        /// </summary>
        [CardBalanceField(FieldType.FUF, "FIELD_1", Option.Delta, 50)]
        public int Field1 = 5;
        [CardBalanceField(FieldType.FUF, "FIELD_2")]
        public int Field2 = 10;
        [CardBalanceField(FieldType.FUF, "FIELD_3")]
        public int Field3 = 15;
        [CardBalanceField(FieldType.Fusion, "FIELD_4")]
        public int Field4 = 20;
        [CardBalanceField(FieldType.FUF, "FIELD_5")]
        public float FloatField1 = 87;
        [CardBalanceField(FieldType.FUF, "NIE_MA")]
        public float FloatFieldBrak = 87;
        [CardBalanceField(FieldType.FUF, "INCORRECT")]
        public int IncorrectField = 50;
        [CardBalanceField(FieldType.FUF, "JAKIS STRING")]
        public string SomeString = "string";

        /// <summary>
        /// Lista starts with three items, while its options declare an index range of 0 to 7 and a
        /// default value of 99.
        /// </summary>
        [CardBalanceField(FieldType.FUF, "LISTA", Option.MinIndex, 0, Option.MaxIndex, 7, Option.DefaultValue, 99)]
        public List<int> Lista = new List<int>() { 5, 3, 5 };

        [CardBalanceField(FieldType.FUF, "ZLY TYP")]
        public CardData Typ;

        [CardBalanceField(FieldType.FUF, "ZLY TYP LISTA")]
        public List<CardData> TypLista;

        public override string ToString()
        {
            // FloatFieldBrak, Typ and TypLista are left out of this text.
            return string.Format("[Field1={0}, Field2={1}, Field3={2}, Field4={3}, FloatField1={4}, IncorrectField={5}, SomeString={6}, Lista={7}]", Field1, Field2, Field3, Field4, FloatField1, IncorrectField, SomeString, ListHelper.ToStringDebug(Lista));
        }
    }

    public static void Test1()
    {
        var exampleBalanceClass = new ExampleBalanceClass();

        var balanceFields = new Dictionary<string, object>();
        balanceFields.Add("FIELD_1", "6");
        balanceFields.Add("FIELD_2","11");
        balanceFields.Add("FIELD_4","29");
        // "abs" is not an integer, and "3.14f" keeps a trailing f.
        balanceFields.Add("INCORRECT", "abs");
        balanceFields.Add("FIELD_5", "3.14f");
        balanceFields.Add("JAKIS STRING", "inny string");

        // These keys are LISTA followed by 1 and 5, both inside the declared 0 to 7 range; there
        // is no plain LISTA key.
        balanceFields.Add("LISTA1", "8");
        balanceFields.Add("LISTA5", "7");

        // The FieldType filter is a one-element array holding the enum's default value.
        var statuses = BalanceHelper.Parse(exampleBalanceClass, balanceFields, new FieldType[1]);

        Debug.LogError(exampleBalanceClass.ToString());
        Debug.LogError(statuses.ToSimpleStringDebug());
    }

    // Update is called once per frame
    public void Update()
    {
        // GetKeyUp is true only on the frame the key is released, so each press runs one test.
        if (Input.GetKeyUp(KeyCode.A))
        {
            Test1();
        }
    }
}
