using System;
using System.Linq;
using KSlIncoaBD;

namespace Example
{
    // Does a COM client's part: creates KSlIncoa, connects, logs in and makes two calls.
    // Arguments: address (host:port), service name, user, then the items of the Generic call.
    class Program
    {
        static void Main(string[] args)
        {
            using (var server = new KSlIncoa())
            {
                server.Set_Appserver(args[0], args[1]);
                int login = server.ProgramLogin(new object[] { args[2] }, out object loginOut, out string error);
                Console.WriteLine("ProgramLogin: " + login + " " + (login == 1 ? error : Show(loginOut)));
                if (login == 1)
                    return;
                Console.WriteLine("BuscarFechaServidor: " + server.BuscarFechaServidor());
                int result = server.Generic(args.Skip(3).ToArray<object>(), out object genericOut);
                Console.WriteLine("Generic: " + result + " " + Show(genericOut));
            }
        }

        static string Show(object value)
        {
            return string.Join(", ", (object[])value);
        }
    }
}
