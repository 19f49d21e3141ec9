using System;
using System.ServiceProcess;

namespace LoginManagerService {
	internal static class Program {

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[LoaderOptimization(LoaderOptimization.MultiDomainHost)]
		private static void Main() {
			ServiceBase.Run(new LoginManagerService());
		}//Main
	}//Program
}//LoginManagerService
