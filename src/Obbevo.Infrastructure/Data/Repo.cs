/*
 * Database-backed repository: the read methods run through the injected IDb's QueryAsync, and the
 * write methods run through EffectAsync. After the awaited write returns, browser, rule and
 * profile writes publish a matching Added, Updated or Removed event through the event service, one
 * event per entity for batch calls. If the write throws, no event is sent. Config and license
 * writes publish nothing. Update(Rule) and TryRemoveBrowser read first and do nothing further when
 * the entity is missing.
 */
using Obbevo.Application.Contracts;
using Obbevo.Application.Services;
using Obbevo.Domain;
using Obbevo.Domain.Events;
using Microsoft.EntityFrameworkCore;

namespace Obbevo.Infrastructure.Data;

public class Repo : IDbRepo
{
    /// <summary>
    /// Passed to most of the read queries; it is fixed at one second in the constructor.
    /// </summary>
    private readonly TimeSpan _queryTimeout;
    private IDb _db;
    private IEventService _eventService;

    public Repo(IDb db, IEventService events)
    {
        _db = db;
        _eventService = events;
        _queryTimeout = TimeSpan.FromSeconds(1);
    }

    /// <summary>
    /// Sorted by CosmeticName descending, so names come back in reverse alphabetical order, Z
    /// before A.
    /// </summary>
    public virtual Task<List<Browser>> GetBrowsers()
    {
        return _db.QueryAsync(
            async ctx => await ctx.Browser.AsNoTracking().OrderByDescending(browser => browser.CosmeticName)
                .ToListAsync(),
            _queryTimeout,
            []);
    }

    /// <summary>
    /// Highest priority comes first, so index 0 holds the rule with the largest Priority value.
    /// </summary>
    public virtual Task<List<Rule>> GetRules()
    {
        return _db.QueryAsync(async ctx => await ctx.Rule.AsNoTracking().OrderByDescending(rule => rule.Priority)
            .ToListAsync(), _queryTimeout, []);
    }

    public virtual Task<Rule?> GetRule(int id)
    {
        return _db.QueryAsync(async ctx => await ctx.Rule.AsNoTracking().FirstOrDefaultAsync(rule => rule.Id == id),
            _queryTimeout, null);
    }

    /// <summary>
    /// Matches on BrowserId against the given browser's Id and keeps the same
    /// highest-priority-first order as GetRules.
    /// </summary>
    public virtual Task<List<Rule>> GetRulesForBrowser(Browser browser)
    {
        return _db.QueryAsync(
            async ctx => await ctx.Rule.AsNoTracking().Where(rule => rule.BrowserId == browser.Id)
                .OrderByDescending(rule => rule.Priority).ToListAsync(),
            _queryTimeout,
            []);
    }

    /// <summary>
    /// Takes the first license row with no ordering; Set keeps that table down to the single
    /// license it writes.
    /// </summary>
    public virtual Task<LicenseData?> GetLicense()
    {
        return _db.QueryAsync(async ctx => await ctx.License.AsNoTracking().FirstOrDefaultAsync(),
            _queryTimeout, null);
    }

    public virtual Task<List<Config>> GetConfigs()
    {
        return _db.QueryAsync(async ctx => await ctx.Config.AsNoTracking().ToListAsync(), _queryTimeout, []);
    }

    public virtual Task<Config?> GetConfig(string id)
    {
        return _db.QueryAsync(async ctx => await ctx.Config.AsNoTracking().FirstOrDefaultAsync(s => s.Id == id),
            _queryTimeout, null);
    }

    /// <summary>
    /// The whole range is saved in one EffectAsync call, and then one Added event is published per
    /// browser in enumeration order.
    /// </summary>
    public async Task Add(IEnumerable<Browser> browsers)
    {
        await _db.EffectAsync(ctx => ctx.Browser.AddRange(browsers));
        foreach (var b in browsers)
        {
            await _eventService.PublishAsync(new BrowserEvent.Added(b));
        }
    }

    public async Task Add(Browser browser)
    {
        await _db.EffectAsync(ctx => ctx.Browser.Add(browser));
        await _eventService.PublishAsync(new BrowserEvent.Added(browser));
    }

    public async Task Add(Rule rule)
    {
        await _db.EffectAsync(ctx => ctx.Rule.Add(rule));
        await _eventService.PublishAsync(new RuleEvent.Added(rule));
    }

    public async Task Add(Profile profile)
    {
        await _db.EffectAsync(ctx => ctx.Profile.Add(profile));
        await _eventService.PublishAsync(new ProfileEvent.Added(profile));
    }

    public async Task Add(IEnumerable<Profile> profiles)
    {
        await _db.EffectAsync(ctx => ctx.Profile.AddRange(profiles));
        foreach (var b in profiles)
        {
            await _eventService.PublishAsync(new ProfileEvent.Added(b));
        }
    }

    /// <summary>
    /// Unlike the browser, rule and profile writes, config changes publish no event.
    /// </summary>
    public Task Add(Config setting)
    {
        return _db.EffectAsync(ctx => ctx.Config.Add(setting));
    }

    public async Task Update(Profile profile)
    {
        await _db.EffectAsync(ctx => { ctx.Profile.Update(profile); });

        await _eventService.PublishAsync(new ProfileEvent.Updated(profile));
    }

    public async Task Update(IEnumerable<Profile> profiles)
    {
        await _db.EffectAsync(ctx => { ctx.Profile.UpdateRange(profiles); });
        foreach (var b in profiles)
        {
            await _eventService.PublishAsync(new ProfileEvent.Updated(b));
        }
    }

    /// <summary>
    /// Unlike the other list reads, this call passes no timeout or value argument; profiles are
    /// ordered by Name descending.
    /// </summary>
    public virtual Task<List<Profile>> GetProfiles()
    {
        return _db.QueryAsync(async ctx => await ctx.Profile.AsNoTracking().OrderByDescending(profile => profile.Name)
            .ToListAsync());
    }

    public async Task Remove(Profile profile)
    {
        await _db.EffectAsync(ctx => ctx.Profile.Remove(profile));
        await _eventService.PublishAsync(new ProfileEvent.Removed(profile));
    }

    /// <summary>
    /// Inside one effect, every stored license is loaded and removed, then the new one is added, so
    /// afterwards only the given license remains.
    /// </summary>
    public Task Set(LicenseData license)
    {
        return _db.EffectAsync(async ctx =>
        {
            var orig = await ctx.License.ToListAsync();
            ctx.License.RemoveRange(orig);
            ctx.License.Add(license);
        });
    }

    public async Task Update(Browser browser)
    {
        await _db.EffectAsync(ctx => ctx.Browser.Update(browser));
        await _eventService.PublishAsync(new BrowserEvent.Updated(browser));
    }

    public async Task Update(Rule rule)
    {
        // Looks the rule up first; if no stored rule has this Id, the method returns without
        // writing or publishing an event.
        var orig = await GetRule(rule.Id);
        if (orig is null)
            return;
        await _db.EffectAsync(ctx => ctx.Rule.Update(rule));
        await _eventService.PublishAsync(new RuleEvent.Updated(rule));
    }

    public virtual async Task<int> GetRuleMaxPriority()
    {
        // Casting Priority to int? makes MaxAsync yield null on an empty table instead of failing,
        // and ?? turns that into 0. For example, with no rules the result is 0, and with
        // priorities 3 and 7 it is 7.
        return await _db.QueryAsync(async ctx => await ctx.Rule.AsNoTracking().MaxAsync(rule => (int?)rule.Priority) ?? 0);
    }

    public Task Update(Config setting)
    {
        return _db.EffectAsync(ctx => ctx.Config.Update(setting));
    }

    public async Task<bool> TryRemoveBrowser(string browserId)
    {
        // This lookup is not marked AsNoTracking, unlike the other reads; the entity it finds is
        // handed to Remove(Browser), which deletes it in a separate effect.
        var match = await _db.QueryAsync(async ctx => await ctx.Browser.Where(b => b.Id == browserId)
            .FirstOrDefaultAsync());
        // With no browser matching the id, nothing is removed, no event is sent and false is
        // returned.
        if (match is null)
            return false;
        await Remove(match);
        return true;
    }

    public async Task Remove(Browser browser)
    {
        await _db.EffectAsync(ctx => ctx.Browser.Remove(browser));
        await _eventService.PublishAsync(new BrowserEvent.Removed(browser));
    }

    public async Task Remove(Rule rule)
    {
        await _db.EffectAsync(ctx => ctx.Rule.Remove(rule));
        await _eventService.PublishAsync(new RuleEvent.Removed(rule));
    }
}
