/*
 * Saves a Person to an in-memory stream and reads it back, with Person doing its own serialization
 * by reflection. GetObjectData writes each serializable field under its name, and the protected
 * constructor reads each back by the same name and field type. Main serializes, rewinds the
 * stream, then deserializes.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

[Serializable]
public class Person : ISerializable
{
    public string name;

    public Person()
    {
    }

    // Метод сериализации.
    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        // Фиксация типа объекта, который сохраняется и восстанавливается.
        Type t = this.GetType();
        // Определение списка полей объекта, которые необходимо
        // сохранить или восстановить.
        MemberInfo[] objMembers = FormatterServices.GetSerializableMembers(t,context);

        foreach (MemberInfo m in objMembers)
        {
            if (!Attribute.IsDefined(m, typeof(NonSerializedAttribute)))
            {
                // The field name is the key, so renaming a field stops older data from being
                // restored.
                info.AddValue(m.Name, ((FieldInfo)m).GetValue(this));
            }
        }
    }

    // Конструктор для восстановления объекта.
    protected Person(SerializationInfo info, StreamingContext context)
    {
        // Фиксация типа сохраняемого объекта, извлечение метаданных,
        // восстановление значений полей объекта.
        Type t = this.GetType();
        MemberInfo[] objMembers = FormatterServices.GetSerializableMembers(t,context);

        for (int i = 0; i < objMembers.Length; i++)
        {
            FieldInfo finfo = (FieldInfo)objMembers[i];
            if (!Attribute.IsDefined(objMembers[i], typeof(NonSerializedAttribute)))
            {
                // The stored value is converted to the field's type, here a string for name.
                finfo.SetValue(this,info.GetValue(finfo.Name,finfo.FieldType));
            }
        }
    }
}

public class App
{
    public static void Main()
    {
        using (Stream stream = new MemoryStream())
        {
            IFormatter formatter = new BinaryFormatter();
            Person person = new Person();
            person.name = "Иван";

            Console.WriteLine("Сохранено: {0}", person.name);
            formatter.Serialize(stream, person);

            // After Serialize the position is at the end, so without rewinding Deserialize would
            // find nothing to read.
            stream.Position = 0;
            // This invokes the protected restoring constructor, not the public one.
            Person deserializedPerson = (Person) formatter.Deserialize(stream);
            Console.WriteLine("Восстановлено: {0}", deserializedPerson.name);
        }
    }
}
