/*
 * Decides whether the current user of a server holds a license through a chain of checks, each
 * returning false as soon as a piece is missing or does not match. It first loads the locally
 * known UserDto, then asks the server for the current user and then for that user's restrictions.
 * The answer is the restrictions' IsUserInOrganization flag. Fetch failures are logged, except
 * cancellation, and are treated like a null result, so the method reports false instead of
 * throwing for them.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using lanneren.Drive.DataTransferObjects;
using lanneren.Drive.Logging;

namespace lanneren.Drive
{
	public class LicenseChecker : Loggable
	{
		private readonly UserDtoManager _userDtoManager;
		private readonly HttpConnectionService _httpConnectionService;

		public LicenseChecker(UserDtoManager userDtoManager, HttpConnectionService httpConnectionService,
			ILogger<LicenseChecker> logger) : base(logger)
		{
			_userDtoManager = userDtoManager;
			_httpConnectionService = httpConnectionService;
		}

		/// <summary>
		/// configureAwait and ct are passed only to the UserDto lookup; both HTTP calls below use
		/// ConfigureAwait(false) and no cancellation token.
		/// </summary>
		public async Task<bool> IsUserHasLicenseAsync(string server, bool configureAwait = true, CancellationToken ct = default)
		{
			UserDto userDto = null;

			try
			{
				userDto = await _userDtoManager.GetUserDtoAsync(server, configureAwait, ct).ConfigureAwait(configureAwait);
			}
			catch (Exception e)
			{
				// A cancelled lookup gets no error entry, but userDto stays null, so the method
				// still returns false.
				if (!(e is TaskCanceledException))
					Error(e, $"{nameof(IsUserHasLicenseAsync)}: can't get UserDto");
			}

			if (userDto is null)
			{
				Warn($"{nameof(IsUserHasLicenseAsync)}: server={server} - userDto is null, returns false");
				return false;
			}

			var httpClient = _httpConnectionService.GetHttpClient(server);

			UserViewModel currentUserViewModel = null;

			try
			{
				// The client is picked by the server argument, while the request URL is built from
				// DefaultSettings.ServerUrl.
				currentUserViewModel = await httpClient.GetAsync<UserViewModel>(DefaultSettings.ServerUrl + "/api/lanneren/data/v1/users/current", false).ConfigureAwait(false);
			}
			catch (Exception e)
			{
				if (!(e is TaskCanceledException))
					Error(e, $"{nameof(IsUserHasLicenseAsync)}: can't get UserViewModel");
			}

			if (currentUserViewModel is null)
			{
				Warn($"{nameof(IsUserHasLicenseAsync)}: server={server} - currentUserViewModel is null, returns false");
				return false;
			}

			// The key comparison refuses a license when the server's current user is not the user
			// stored locally for this server.
			if (currentUserViewModel.Key != userDto.Key)
			{
				Warn($"{nameof(IsUserHasLicenseAsync)}: server={server} - currentUserViewModel.Key does not match with userDto.Key, returns false");
				return false;
			}

			// A user with no organization is refused here without requesting restrictions, and
			// this case is logged at debug level only.
			if (currentUserViewModel.Organization is null)
			{
				if (DefaultSettings.IsDebugEnabled)
					Debug($"{nameof(IsUserHasLicenseAsync)}: server={server} - organization is null, returns false");

				return false;
			}

			UserRestrictionsViewModel userRestrictionsViewModel = null;

			try
			{
				userRestrictionsViewModel = await httpClient.GetAsync<UserRestrictionsViewModel>(DefaultSettings.ServerUrl + "/api/lanneren/data/v1/restrictions/users/current", false).ConfigureAwait(false);
			}
			catch (Exception e)
			{
				if (!(e is TaskCanceledException))
					Error(e, $"{nameof(IsUserHasLicenseAsync)}: can't get UserRestrictionsViewModel");
			}

			if (userRestrictionsViewModel is null)
			{
				Warn($"{nameof(IsUserHasLicenseAsync)}: server={server} - userRestrictionsViewModel is null, returns false");
				return false;
			}

			if (DefaultSettings.IsDebugEnabled)
				Debug($"{nameof(IsUserHasLicenseAsync)}: server={server} - returns {userRestrictionsViewModel.IsUserInOrganization}");

			return userRestrictionsViewModel.IsUserInOrganization;
		}
	}
}
