using System;
using System.Security.Principal;
using System.Diagnostics;


class SomeClass
{
    static void Main(string[] args)
    {
        TestWindowsPrincipal();

        Console.WriteLine("Press any key to exit...");
        Console.ReadLine();
    }



    /// <summary>
    /// Prints the current Windows account's identity details and its membership in a custom group
    /// and in the built-in Administrator, Guest and User roles.
    /// </summary>
    static void TestWindowsPrincipal()
    {
        Console.WriteLine("Windows Principal");

        // Inspect the WindowsIdentity of the current user.
        var wp = new WindowsPrincipal(WindowsIdentity.GetCurrent());

        Console.WriteLine("  Name: {0}", wp.Identity.Name);
        Console.WriteLine("  AuthenticationType: {0}",
            wp.Identity.AuthenticationType);
        Console.WriteLine("  IsAuthenticated: {0}",
            wp.Identity.IsAuthenticated.ToString());

        // Create a custom role string to pass to the IsInRole method.
        var customRole = Environment.UserDomainName + @"\VS Developers";

        // The group name is qualified with the user's domain, e.g. MYDOMAIN\VS Developers, so the
        // lookup targets that domain's group.
        Console.WriteLine("  IsInRole('{0}'): {1}", customRole,
            wp.IsInRole(customRole));
        Console.WriteLine("  IsInRole(WindowsBuiltInRole.Administrator): {0}",
            wp.IsInRole(WindowsBuiltInRole.Administrator));
        Console.WriteLine("  IsInRole(WindowsBuiltInRole.Guest): {0}",
            wp.IsInRole(WindowsBuiltInRole.Guest));

        // You can breakpoint before the following Console output command 
        // and observe the variables window after switching out of the 
        // application and then back to it.
        // Without a debugger the break would raise a user breakpoint and end the process.
        if (Debugger.IsAttached)
            Debugger.Break();

        // Under a debugger this check runs only after the Debugger.Break call above returns, so the
        // debugger can inspect wp before it prints.
        Console.WriteLine("  IsInRole(WindowsBuiltInRole.User): {0}",
            wp.IsInRole(WindowsBuiltInRole.User));
        Console.WriteLine();
    }
}
